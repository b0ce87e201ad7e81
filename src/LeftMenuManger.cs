/*
 * Builds a three-level left menu from cached or fetched menu JSON. When a leaf menu, search,
 * favourites, "我的" or the quality-check entry is chosen, it pages that product list ten items at a
 * time into slot objects named "page_slot" under ProductParent. loadData caches one request per
 * page key, loadCompletePages records rendered pages, and beginLoad allows only one request at a
 * time. Each response callback fills its page, clears beginLoad and calls loadOtherData, which
 * picks the next unrendered page near the displayed one. A filter panel stores the chosen
 * material, style and extra value, and PageIndexChange adds these to product requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;
using DG.Tweening;


/// <summary>
/// Driven through UIBase's Init/Open/Close. Init must run before any menu click, because it wires
/// every button listener and fills dict, which OpenSinglePanel reads.
/// </summary>
public class LeftMenuManger : UIBase
{

    /// <summary>
    /// Containers for the menu levels, indexed by level: 0 holds level-1 buttons, 1 level-2 and 2
    /// level-3. The click handlers destroy every container above the clicked item's data.Level.
    /// </summary>
    public GameObject[] contentArr;
    /// <summary>
    /// Button prefabs indexed like contentArr; level-1 buttons always use btnType[0], even when
    /// TitleDisplayType differs.
    /// </summary>
    public GameObject[] btnType;
    private LeftMenuCtor[] buttonArray;
    /// <summary>
    /// Selected button per level. Clicking the selected level-1 button again sets this back to
    /// null, and CloseActivityPanel relies on that toggle to deselect.
    /// </summary>
    private LeftMenuCtor curLeftMenuLevel1;
    private LeftMenuCtor curLeftMenuLevel2;
    private LeftMenuCtor curLeftMenuLevel3;
    //头部和底部的图片
    public Sprite TopBg;
    public Sprite DownBg;
    //模型质检按钮
    public Sprite ModelTesterIcon;

    /// <summary>
    /// Shown whenever a level-1 menu is expanded or a product list is open; threePanel additionally
    /// shows level-3 buttons.
    /// </summary>
    public GameObject twoOrThreePanel;
    public GameObject threePanel;
    public GameObject showItem;
    private LeftMenuCtor curLeft22;
    /// <summary>
    /// Menu whose data.ID becomes ClientMenuID in product and filter requests. ProductCallBack also
    /// compares it to drop responses that belong to a previously selected menu.
    /// </summary>
    private LeftMenuCtor currentLeftMenu;

    public Transform showFilteTextParent;

    /// <summary>
    /// Holds slots named "{page}_{slot}" with slot 0–9; every callback finds slots by this name, so
    /// the naming scheme must stay the same in createDefGObj and the callbacks.
    /// </summary>
    public Transform ProductParent;
    public ScrollRect ScrollRect;
    public GameObject BiggerShow;
    public GameObject productPerfab;
    /// <summary>
    /// Scrolled vertically by 700 units per page in the curDisplayPage setter and reset to y 0 by
    /// DestroyExitPrefab.
    /// </summary>
    public Transform parent;

    public Button showBtn;
    public Button filtBtn;
    public Button FilterBackBtn;

    public Toggle favrioutProBtn;
    public Toggle favrioutGroBtn;
    public Transform favGreenLine;

    public Button nextBtn;
    public Button preBtn;
    public Text pageText;
    public GameObject pagePanel;
    public InputField gotoInput;

    public Text text;
    public Text RecordText;

    public GameObject filterPanel;
    public Button sureBtn;
    public Button resetBtn;
    /// <summary>
    /// Menu on which FilterSearch last applied a filter. While it equals currentLeftMenu, menu
    /// clicks keep the filter values, and the filter panel re-highlights them instead of defaulting
    /// to "全部".
    /// </summary>
    private LeftMenuCtor tempMenuCtor;
    public Button backBtn;

    /// <summary>
    /// Page number as a string, mapped to the cached request for that page. The value is a
    /// GetProductsRequestData, a GetCustomerMiniProductsRequestData, or the boxed page int for
    /// favourite groups. It is null while a page is only registered and still needs its request
    /// built.
    /// </summary>
    private Dictionary<string, object> loadData = new Dictionary<string, object>();
    /// <summary>
    /// Pages whose response has been rendered; the callbacks and loadOtherData use it to avoid
    /// fetching a page twice.
    /// </summary>
    private List<string> loadCompletePages = new List<string>();
    private List<ClientMeunData> myClientMenuData;

    /// <summary>
    /// Mode flags read by PageIndexChange to pick the request type; OnClickLevel1 and
    /// OnClickModelTest reset all of them before setting their own.
    /// </summary>
    private bool isClickPersonal = false;
    private bool isClickFavriout = false;
    private bool isClickModelTest = false;
    [HideInInspector]
    public bool isFavrioutZuhe = false;

    /// <summary>
    /// True while a page request is in flight. PageIndexChange sends nothing while it is set, and
    /// each callback clears it before chaining to loadOtherData.
    /// </summary>
    private bool beginLoad = false;

    public GameObject proLoadingImageGObj;

    public InputField searchInput;
    public Button searchBtn;
    private LeftSingleBase[] singleBase;
    public Button proBtn;
    public Button combinBtn;
    public GameObject favrioutGamePanel;
    public Transform favrioutParent;
    public GameObject filtTitleText;
    public GameObject filterContentPanel;
    public GameObject filtButton;
    public Transform filtParent;
    /// <summary>
    /// Set by SearchCallback when any product came back; searchEnter resets it per new search, and
    /// the "no data" text follows it.
    /// </summary>
    private bool haveResult = false;

    //显示页面索引
    private int curDisplayPage
    {
        get
        {
            return displayPage;
        }
        // In range 1..PageCount, the setter stores the page, registers a null placeholder for it,
        // scrolls and starts loading. Any other value, including 0, lands in the else branch:
        // below 0 gives 0, otherwise displayPage becomes PageCount, and both page caches are
        // emptied. Assigning 0 is used throughout as a cache reset. With PageCount 3, assigning 0
        // leaves displayPage 3 with empty caches.
        set
        {
            if (value > 0 && value <= PageCount)
            {
                displayPage = value;
                // The placeholder lets callbacks accept this page: they render only pages present
                // in loadData with a non-null request, and PageIndexChange fills that request in.
                if (!loadData.ContainsKey(value.ToString()))
                {
                    loadData.Add(value.ToString(), null);
                }
                // Pages stack 700 units apart, so page 3 moves parent to y 1400.
                parent.localPosition = new Vector3(parent.localPosition.x, 700 * (displayPage - 1),  parent.localPosition.z);
                SetPageIndex();
                // callAPI true, so the request for this page is sent unless one is already running
                // or the page is already rendered.
                PageIndexChange(displayPage,true);
              }
            else
            {
                if (value < 0)
                    displayPage = 0;
                else
                    displayPage = PageCount;

                loadData.Clear();
                loadCompletePages.Clear();
            }

            // Button states: on page 1 with more pages only next is active; on middle pages both
            // are; on the last page only previous is, or neither when there is a single page.
            if (curDisplayPage == 1 && curDisplayPage < PageCount)
            {
                preBtn.interactable = false;
                nextBtn.interactable = true;
            }
            else if (curDisplayPage > 1 && curDisplayPage < PageCount)
            {
                preBtn.interactable = true;
                nextBtn.interactable = true;
            }
            else if (curDisplayPage == PageCount)
            {
                if (curDisplayPage <= 1)
                {
                    preBtn.interactable = false;
                    nextBtn.interactable = false;
                }
                else
                {
                    preBtn.interactable = true;
                    nextBtn.interactable = false;
                }
            }
        }
    }
    private int displayPage;

    ///预留出10个空GameObj
    private void createDefGObj(int pageNum, bool setActiveFalse = false)
    {
        // Creates slots "{pageNum}_0" to "{pageNum}_9" only where a slot of that name is missing,
        // so repeated calls for one page add nothing. With setActiveFalse, new slots stay hidden
        // until a callback fills and activates them.
        for (int i = 0; i < 10; i++)
        {
            if (ShareMethods.GetSubGameObjectBySubName(ProductParent.gameObject, pageNum + "_" + i) == null)
            {
                GameObject obj = Instantiate(productPerfab, ProductParent);
                obj.name = pageNum + "_" + i;
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                if (setActiveFalse)
                {
                    obj.SetActive(false);
                }
            }
        }
    }

    private void CreateButtonPool(int count)
    {
        // Placeholder level-1 buttons named "0" to "count-1" with mask and text hidden.
        // displayResultData destroys every child of contentArr, these included, once menu data is
        // shown.
        for (int i = 0; i < count; i++)
        {
            GameObject obj = GameObject.Instantiate(btnType[0]);
            obj.transform.SetParent(contentArr[0].transform);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = i.ToString();
            obj.transform.Find("mask").gameObject.SetActive(false);
            obj.transform.Find("Text").gameObject.SetActive(false);
            obj.SetActive(true);
        }
    }
    private void SetPageIndex()
    {
        // Refreshes the "/N页" total label and, unless the user is typing in the page box, shows
        // the current page there.
        pageText.text = string.Format("/{0}页", PageCount);
        if (!gotoInput.isFocused)
        {
            gotoInput.text = curDisplayPage.ToString();
        }
    }

    //总页数
    public int PageCount
    {
        get
        {
            return pageCount;
        }
        private set
        {
            // pageCount keeps the value as given, so 0 stays 0, while the label and button states
            // treat anything at or below 1 as a single page. Callers set PageCount to 1 before
            // assigning curDisplayPage = 1 so that page 1 is inside the setter's range. After a
            // response with RecordCount 0 sets PageCount to 0, page 1 alone would be rejected.
            pageCount = value;
            if (value <= 1)
            {
                value = 1;
                preBtn.interactable = false;
                nextBtn.interactable = false;
            }
            else if (curDisplayPage == 1 && curDisplayPage < value)
            {
                preBtn.interactable = false;
                nextBtn.interactable = true;
            }
            else if (curDisplayPage > 1 && curDisplayPage < value)
            {
                preBtn.interactable = true;
                nextBtn.interactable = true;
            }
            else if (curDisplayPage == value)
            {
                preBtn.interactable = true;
                nextBtn.interactable = false;
            }

            // Uses the clamped value, so a pageCount of 0 is still labelled "/1页".
            pageText.text = string.Format("/{0}页", value).ToString();
            if (!gotoInput.isFocused)
            {
                gotoInput.text = curDisplayPage.ToString();
            }
        }
    }
    private int pageCount;
    //跳转页面按钮状态
    private void JumpPageBtnState(bool left, bool right)
    {
        preBtn.interactable = left;
        nextBtn.interactable = right;
    }

    //子收藏按钮
    private bool FavrioutBtnChildState
    {
        set
        {
            favrioutGroBtn.gameObject.SetActive(value);
            favrioutProBtn.gameObject.SetActive(value);
            favGreenLine.gameObject.SetActive(value);
        }
    }

    public void ReadSuccess()
    {
        // Rebuilds the menu only when the file's Result serialises to JSON different from the
        // cached myClientMenuData. It returns early while nothing has been displayed yet, since
        // the cache is then still null.
        string text = ReadMenuToLocal(PCController.clientMenuPath);
        GetClientMeunMateResponseData responseData = JsonMapper.ToObject<GetClientMeunMateResponseData>(text);
        if (responseData.Result != null)
        {
            string json = JsonMapper.ToJson(responseData.Result);
            if (myClientMenuData == null)
                return;
            string json2 = JsonMapper.ToJson(myClientMenuData);
            if (json.Equals(json2))
                return;
            displayResultData(responseData.Result, ShareMethods.is3D);
        }
    }

    private void OnDisable()
    {
        // Clears all product slots and page caches whenever the panel is disabled, so the next
        // open starts with empty lists.
        DestroyExitPrefab();
        showItem.SetActive(false);
        pagePanel.SetActive(false);
        filterPanel.SetActive(false);
    }
    public override void Init()
    {
        // Placeholder buttons appear at once; a local menu file replaces them synchronously,
        // otherwise the server reply replaces them later in Callback.
        CreateButtonPool(5);
        // An empty string here means no cached menu file exists, which sends the code to the
        // server request below.
        string menuText = ReadMenuToLocal(PCController.clientMenuPath);
        if (!string.IsNullOrEmpty(menuText))
        {
            GetClientMeunMateResponseData responseData = JsonMapper.ToObject<GetClientMeunMateResponseData>(menuText);
            displayResultData(responseData.Result, ShareMethods.is3D);
        }
        else
        {
            if (PCController.pcController != null)
            {
                PCController.pcController.personGetClientMenuMataData(ZFTools.GetCustomerID(), Callback);
            }
        }

        // Each LeftSingleBase subtype may appear only once among the children, inactive ones
        // included: Dictionary.Add throws on a second instance of the same type.
        singleBase = GetComponentsInChildren<LeftSingleBase>(true);
        for (int i = 0; i < singleBase.Length; i++)
        {
            dict.Add(singleBase[i].GetType(), singleBase[i]);
            singleBase[i].Init();
        }

        // Closing the product list also drops its pages and the filter selection, so reopening a
        // menu starts unfiltered.
        showBtn.onClick.AddListener(() => { RecorMsg(1); HideProdcutView(); DestroyExitPrefab(); ClearFilter(); });
        filtBtn.onClick.AddListener(FilterView);
        // Returning from the filter panel only swaps panels back; the chosen filter values stay
        // pending until sureBtn applies them.
        FilterBackBtn.onClick.AddListener(() => { filterPanel.SetActive(false); showItem.SetActive(true); pagePanel.SetActive(true); });

        // The setter ignores the usual range only by clamping, and nextBtn is disabled on the last
        // page, so stepping past PageCount does not happen through these buttons.
        nextBtn.onClick.AddListener(() => { curDisplayPage++; });
        preBtn.onClick.AddListener(() => { curDisplayPage--; });

        // Acts only when the toggle turns on. Resetting pages and then setting PageCount 1 before
        // page 1 makes the setter request page 1 with isFavrioutZuhe cleared, so favourite
        // products load instead of groups.
        favrioutProBtn.onValueChanged.AddListener((bool a) =>
        {
            if (favrioutProBtn.isOn)
            {
                RecordText.text = null;
                isFavrioutZuhe = false;
                DestroyExitPrefab();
                PageCount = 1;
                curDisplayPage = 1;
                // Slides the underline under the product tab; the group tab uses x 85.4, so the
                // two offsets must match the toggle positions.
                favGreenLine.DOLocalMoveX(-70, 0.3f).SetEase(Ease.Flash);
            }
        });

        // Same reset as the product toggle, but with isFavrioutZuhe set, so PageIndexChange
        // reaches the favourite-groups branch and fetches all groups through FavrioutZuHeCallBack.
        favrioutGroBtn.onValueChanged.AddListener((bool a) =>
        {
            if (favrioutGroBtn.isOn)
            {
                RecordText.text = null;
                isFavrioutZuhe = true;
                DestroyExitPrefab();
                PageCount = 1;
                curDisplayPage = 1;
                favGreenLine.DOLocalMoveX(85.4f, 0.3f).SetEase(Ease.Flash);
            }
        });
        // A non-number leaves TryParse at 0, which fails the range check and shows an alert like
        // any other page outside 1..PageCount.
        gotoInput.onEndEdit.AddListener((string a) =>
        {
            int targetIndex;
            int.TryParse(gotoInput.text, out targetIndex);
            if (targetIndex >= 1 && targetIndex <= PageCount)
            {
                // For an unregistered target, every page from the current one up to the target is
                // first registered with callAPI false. Going from page 2 to 5 registers pages 2–5;
                // going back to an unregistered lower page registers 1..target. loadOtherData can
                // later fetch those registered pages.
                if (!loadData.ContainsKey(targetIndex.ToString()))
                {
                    if (curDisplayPage < targetIndex)
                    {
                        for (int i = curDisplayPage; i <= targetIndex; i++)
                        {
                            PageIndexChange(i, false);
                        }
                    }
                    else
                    {
                        for (int i = 1; i <= targetIndex; i++)
                        {
                            PageIndexChange(i, false);
                        }
                    }
                }
                // The setter then scrolls to the target and requests it.
                curDisplayPage = targetIndex;
            }
            else
            {
                PCController.pcController.showAlertMessage("请输入正确页码", 3);
            }

        });

        resetBtn.onClick.AddListener(ResetFilter);
        sureBtn.onClick.AddListener(FilterSearch);
        twoOrThreePanel.SetActive(false);
        threePanel.SetActive(false);
        filterPanel.SetActive(false);

        searchInput.onEndEdit.AddListener((string n) => { searchEnter(); });

        // Leaves the design scene through the home-page handler after raising the backExitDesign
        // flag it reads.
        backBtn.onClick.AddListener(() => { backBtnAction(); });
        RecordText.text = string.Empty;

        // Offset has an empty body, so scrolling triggers no loading; pages load only through the
        // page buttons, page box and loadOtherData chaining.
        ScrollRect.onValueChanged.AddListener(Offset);
    }

    private void searchEnter()
    {
        // Clears any "no data" message before the new search; SearchCallback sets it again from
        // haveResult.
        RecorMsg(1);
        if (!string.IsNullOrEmpty(searchInput.text))
        {
            haveResult = false;
            SearchInputEnd(searchInput.text);

        }
        else
        {
            PCController.pcController.showAlertMessage("请先输入要搜索的内容", 3);
        }
    }


    private void Offset(Vector2 offset)
    {
    }
    public override void Update()
    {
    }

    private void UpdatePage()
    {
    }
    /// <summary>
    /// 读取本地左侧菜单树数据
    /// </summary>
    private string ReadMenuToLocal(string path)
    {
        // Returns an empty string when the file is missing rather than null, and Init treats that
        // as "fetch from the server".
        if (File.Exists(path))
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }
        return String.Empty;
    }
    private void OnSelectInput(GameObject go)
    {
        searchInput.placeholder.GetComponent<Text>().text = String.Empty;
    }
    private void backBtnAction()
    {
        // The flag is set before the leave call so that code reacting to leaving the 3D page can
        // see it.
        PCController.backExitDesign = true;
        CUserInterface.userInterface.fnClickHomepageLeave3D();
    }
    public void LoadScene()
    {
        // Removes the temporary file at pcTemporaryPath if present, then closes the loading panel
        // only when it is still showing.
        string filePath = PCController.pcController.pcTemporaryPath;
        FileInfo fileinfo = new FileInfo(filePath);
        if (fileinfo.Exists)
        {
            fileinfo.Delete();
        }
        if (LoadingPanel.loadingPanel != null && LoadingPanel.loadingPanel.gameObject.activeSelf)
            LoadingPanel.loadingPanel.closeLoading();
    }

    private void CloseAllSinglePanel()
    {

        // Closes every side panel registered at Init, regardless of which one is open.
        for (int i = 0; i < singleBase.Length; i++)
        {
            singleBase[i].Close();
        }
    }

    public T OpenSinglePanel<T>() where T : LeftSingleBase
    {
        // Only looks up the instance registered at Init by its exact type; the caller opens it.
        // Throws KeyNotFoundException when no child of type T existed at Init.
        return dict[typeof(T)] as T;
    }

    private Dictionary<Type, LeftSingleBase> dict = new Dictionary<Type, LeftSingleBase>();


    private void PageIndexChange(int index, bool callAPI = true)
    {
        // Page 1's slots are made by the callbacks (they call createDefGObj for page 1 or lower),
        // and other pages get their slots here, before any response arrives.
        if (index != 1)
        {
             createDefGObj(index);
        }

        // A null entry means the page is registered without a request; each branch below then
        // builds the request once and stores it, so later calls for this page reuse it.
        object tempObj = null;
        if (loadData.ContainsKey(index.ToString()))
        {
            tempObj = loadData[index.ToString()];
        }

        // Branch order decides the request: personal, then any filter value, then the search box
        // being visible, then favourite groups, then plain menu, favourite or quality-check
        // products. Filter values must be empty for the later branches to be reached.
        if (isClickPersonal)
        {
            if (tempObj == null)
            {
                GetCustomerMiniProductsRequestData tempdata = GetMiniData(index);
                loadData.Remove(index.ToString());
                loadData.Add(index.ToString(), tempdata);
                tempObj = loadData[index.ToString()];
            }
            if (callAPI)
            {
                // A request goes out only when none is running and the page is unrendered. A
                // rendered page moves on to loadOtherData. While beginLoad is set nothing happens,
                // and the running request's callback later reaches this page through
                // loadOtherData.
                if (!beginLoad && !loadCompletePages.Contains(index.ToString()))
                {
                    beginLoad = true;
                    // Personal pages use ProductCallBack, the same renderer as menu products.
                    PCController.pcController.personGetCustomerMiniProducts(tempObj as GetCustomerMiniProductsRequestData, ProductCallBack);

                }

                else if (!beginLoad && loadCompletePages.Contains(index.ToString()))
                {
                    loadOtherData(index.ToString());
                }
            }
        }
        else if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty) || filtExtra.Count > 0)
        {
            // Filter branch: "全部" (all) selections become empty strings, and an extra value of
            // "全部" turns filtExtra into null before the request is built.
            if (tempObj == null)
            {
                filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
                filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
                if (filtExtra.Count > 0)
                {
                    filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
                }
                // Filtered requests always use the selected menu's ID and ignore the favourite
                // flag.
                GetProductsRequestData tempdata = GetData(currentLeftMenu.data.ID, string.Empty, index, false, filtMaterail, filtStyle, filtExtra);
                loadData.Remove(index.ToString());
                loadData.Add(index.ToString(), tempdata);
                tempObj = loadData[index.ToString()];
            }

            if (callAPI)
            {
                if (!beginLoad && !loadCompletePages.Contains(index.ToString()))
                {
                    beginLoad = true;
                    personGetProducts(tempObj as GetProductsRequestData, true);
                }

                else if (!beginLoad && loadCompletePages.Contains(index.ToString()))
                {
                    loadOtherData(index.ToString());
                }
            }
        }
        else if (searchInput.gameObject.activeSelf)
        {
            // The search text is read only when the page's request is first built, so other pages
            // already registered keep the key they were built with.
            if (tempObj == null)
            {
                string searchKey = searchInput.text;
                GetProductsRequestData tempData = GetData(null, searchKey, index, isClickFavriout);
                loadData.Remove(index.ToString());
                loadData.Add(index.ToString(), tempData);
                tempObj = loadData[index.ToString()];
            }

            if (callAPI)
            {
                if (!beginLoad && !loadCompletePages.Contains(index.ToString()))
                {
                    beginLoad = true;
                    // IsProduct false routes the reply to SearchCallback and clears the
                    // quality-check flag on the request.
                    personGetProducts(tempObj as GetProductsRequestData, false);
                }

                else if (!beginLoad && loadCompletePages.Contains(index.ToString()))
                {
                    loadOtherData(index.ToString());
                }
            }
        }
        else if (isFavrioutZuhe)
        {
            if (tempObj == null)
            {
                loadData.Remove(index.ToString());
                // For favourite groups the cached value is just the page number, parsed back
                // below; FavrioutZuHeCallBack then returns every group at once.
                loadData.Add(index.ToString(), index);
                tempObj = loadData[index.ToString()];
            }

            if (callAPI)
            {
                if (!beginLoad && !loadCompletePages.Contains(index.ToString()))
                {
                    beginLoad = true;
                    int serachIndex = int.Parse(tempObj.ToString());
                    PCController.pcController.personFavriouAllGroups(serachIndex, FavrioutZuHeCallBack);
                }

                else if (!beginLoad && loadCompletePages.Contains(index.ToString()))
                {
                    loadOtherData(index.ToString());
                }
            }
        }
        else
        {
            // Favourites and quality check list across all menus (null menu ID); otherwise the
            // selected menu's ID scopes the list.
            int? serachId = 0;
            if (isClickFavriout || isClickModelTest)
            {
                serachId = null;
            }
            else
            {
                serachId = currentLeftMenu.data.ID;
            }
            if (tempObj == null)
            {
                GetProductsRequestData tempData = GetData(serachId, string.Empty, index, isClickFavriout);
                loadData.Remove(index.ToString());
                loadData.Add(index.ToString(), tempData);
                tempObj = loadData[index.ToString()];
            }

            if (callAPI)
            {
                if (!beginLoad && !loadCompletePages.Contains(index.ToString()))
                {
                    beginLoad = true;
                    GetProductsRequestData tempData = tempObj as GetProductsRequestData;
                    // The quality-check flag is set on the cached request when it is sent, so a
                    // retry of the same page keeps it.
                    if (isClickModelTest)
                    {
                        tempData.IsOnlyPendingProductModelTest = true;
                    }
                    personGetProducts(tempData, true);

                }

                else if (!beginLoad && loadCompletePages.Contains(index.ToString()))
                {
                    loadOtherData(index.ToString());
                }
            }
        }
    }

    public override void Open(string str)
    {
        // Opening always starts with the product list, pager and filter panel hidden until a menu
        // is clicked.
        base.Open(str);
        showItem.SetActive(false);
        pagePanel.SetActive(false);
        filterPanel.SetActive(false);
    }

    public void change2D3DViewReloadMenu(bool isDisplay3D)
    {
        // CloseActivityPanel deselects and hides the current selection first, then the cached menu
        // data is rebuilt with the new 2D/3D scope filter.
        CloseActivityPanel();
        displayResultData(myClientMenuData, isDisplay3D);
    }

    private void displayResultData(List<ClientMeunData> clientMenuData, bool isDisplay3D)
    {
        // Null data returns before touching the cache, so an earlier menu stays on screen and
        // cached.
        if (clientMenuData == null)
        {
            return;
        }
        myClientMenuData = clientMenuData;  //cache objects
        for (int i = 0; i < contentArr.Length; i++)
        {
            if (contentArr[i] == null)
            {
                continue;
            }
            // Every existing button at every level is destroyed, the Init placeholders included,
            // before the tree is rebuilt.
            for (int j = contentArr[i].transform.childCount - 1; j >= 0; j--)
            {
                if (contentArr[i].transform.GetChild(j) == null)
                {
                    continue;
                }
                Destroy(contentArr[i].transform.GetChild(j).gameObject);
            }
        }
        GameObject firstBtn = null;
        // The quality-check entry is added first, named "tester"; CloseActivityPanel uses that
        // name to route back to OnClickModelTest. It takes the TopBg sprites, so the first data
        // button below skips them.
        if (ZFTools.IsProductModerTester)
        {
            GameObject obj = Instantiate(btnType[0]);
            obj.transform.SetParent(contentArr[0].transform);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = "tester";
            obj.SetActive(true);
            obj.GetComponentInChildren<Text>(true).text = "质 检";
            obj.transform.Find("Image1").GetComponent<Image>().sprite = ModelTesterIcon;
            obj.GetComponent<Image>().sprite = TopBg;
            obj.transform.GetChild(0).GetComponent<Image>().sprite = TopBg;
            obj.GetComponent<Button>().onClick.AddListener(() => OnClickModelTest(obj));
        }
        for (int i = 0; i < clientMenuData.Count; i++)
        {
            GameObject obj;
           
            // Scope decides visibility. In 3D, Scope 1 and 3 are skipped; in 2D, Scope 0 and 3 are
            // skipped. So 3 never shows, 0 only in 3D, 1 only in 2D, and other values in both.
            if (isDisplay3D)
            {
                if (clientMenuData[i].Scope == 1 || clientMenuData[i].Scope == 3)
                    continue;
            }
            else
            {
                if (clientMenuData[i].Scope == 0 || clientMenuData[i].Scope == 3)
                    continue;
            }

            // Both branches use the same prefab; entries with a TitleDisplayType other than 1 have
            // their LeftMenuCtor closed right away.
            if (clientMenuData[i].TitleDisplayType == 1)
            {
                obj = Instantiate(btnType[0]);
            }
            else
            {
                obj = Instantiate(btnType[0]);
                obj.GetComponent<LeftMenuCtor>().Close();
            }
            if (contentArr[0] == null)
            {
                continue;
            }

            obj.transform.SetParent(contentArr[0].transform);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            // Names use the index in the full data list, so skipped entries leave gaps such as
            // "0", "2", "3".
            obj.name = i.ToString();
            obj.SetActive(true);

            // Titles longer than four characters are cut to their first four.
            if (clientMenuData[i].Title.Length > 4)
            {
                obj.GetComponentInChildren<Text>(true).text = clientMenuData[i].Title.Substring(0, 4);
            }
            else
            {
                obj.GetComponentInChildren<Text>(true).text = clientMenuData[i].Title;
            }

            // Entries titled "拼花" or "拼 花" are kept but hidden. Every other entry overwrites
            // firstBtn, so it ends as the last visible button, and that button gets DownBg after
            // the loop.
            if (clientMenuData[i].Title.Equals("拼花") || clientMenuData[i].Title.Equals("拼 花"))
            {
                obj.SetActive(false);
            }
            else
            {
                firstBtn = obj;
            }
            obj.GetComponent<LeftMenuCtor>().data = clientMenuData[i];
            obj.GetComponent<LeftMenuCtor>().selectState = false;
            if (obj.GetComponent<LeftMenuCtor>().data.TitleDisplayType == 1)
            {
                // Only TitleDisplayType 1 entries load their selected-title image into Image1.
                DownLoadUIManger.Instance.DownLoadTexture(obj.GetComponent<LeftMenuCtor>().data.TitleSelectedImageUrl, obj.transform.Find("Image1").GetComponent<Image>());
            }
            // Checks data index 0, not the first shown button; if entry 0 is skipped by Scope, no
            // data button gets TopBg.
            if (i == 0)
            {
                if (!ZFTools.IsProductModerTester) {
                    obj.GetComponent<Image>().sprite = TopBg;
                    obj.transform.GetChild(0).GetComponent<Image>().sprite = TopBg;
                }            }
            obj.GetComponent<Button>().onClick.AddListener(() => OnClickLevel1(obj));
        }
        if (firstBtn != null)
        {
            firstBtn.GetComponent<Image>().sprite = DownBg;
            firstBtn.transform.GetChild(0).GetComponent<Image>().sprite = DownBg;
        }
    }

    public void clickedMenuLevel1(GameObject item)
    {
        // Used for ProcessType 1 menus, whose level-2 buttons are built here instead of loading
        // products directly.
        ClientMeunData data = item.GetComponent<LeftMenuCtor>().data;
        // Everything below the clicked level is destroyed: a level-0 item clears containers 1 and
        // 2.
        if (data.Level + 1 < contentArr.Length) //隐藏下级菜单
        {
            for (int i = data.Level + 1; i < contentArr.Length; i++)
            {
                for (int j = contentArr[i].transform.childCount - 1; j >= 0; j--)
                {
                    Destroy(contentArr[i].transform.GetChild(j).gameObject);
                }
            }
        }
        curLeftMenuLevel2 = null;   //点击一级菜单时隐藏二级菜单
        curLeftMenuLevel3 = null;
        // Clicking the already selected entry deselects it and hides all panels, which collapses
        // the submenu.
        if (curLeftMenuLevel1 != null && curLeftMenuLevel1.data != null && curLeftMenuLevel1.data.ID == data.ID)
        {
            curLeftMenuLevel1 = null;
            item.GetComponent<LeftMenuCtor>().selectState = false;
            HidePanel();
        }
        else
        {
            HidePanel();
            twoOrThreePanel.SetActive(true);
            if (curLeftMenuLevel1 != null)
            {
                curLeftMenuLevel1.selectState = false;
            }
            curLeftMenuLevel1 = item.GetComponent<LeftMenuCtor>();
            curLeftMenuLevel1.selectState = true;

            GameObject firstGObj = null;
            //二级菜单
            for (int i = 0; i < data.SubMenus.Count; i++)
            {
                GameObject obj = Instantiate(btnType[1]);
                obj.transform.SetParent(contentArr[1].transform);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.name = i.ToString();
                obj.SetActive(true);
                obj.GetComponentInChildren<Text>().text = data.SubMenus[i].Title;
                obj.GetComponent<LeftMenuCtor>().data = data.SubMenus[i];
                obj.GetComponent<Button>().onClick.AddListener(() => OnClickLevel2(obj));
                if (i == 0)
                {
                    firstGObj = obj;
                }
            }

            // Only the first submenu's ProcessType is checked: if it is not 1, that submenu
            // becomes curLeftMenuLevel2 without being marked. threePanel stays hidden in both
            // cases until a level-2 click.
            if (firstGObj.GetComponent<LeftMenuCtor>().data.ProcessType == 1)
            {
                threePanel.SetActive(false);
            }
            else
            {
                curLeftMenuLevel2 = firstGObj.GetComponent<LeftMenuCtor>();
                threePanel.SetActive(false);
            }
        }
    }

    public void clickedMenuLevel2(GameObject item)
    {
        // Re-clicking the current level-2 item only reshows threePanel and keeps its level-3
        // buttons.
        threePanel.SetActive(true);
        ClientMeunData data = item.GetComponent<LeftMenuCtor>().data;
        if (curLeftMenuLevel2 != null && curLeftMenuLevel2.data.ID == data.ID)
        {
            return;
        }
        curLeftMenuLevel3 = null;
        if (data.Level + 1 < contentArr.Length)//隐藏下级菜单
        {
            for (int i = data.Level + 1; i < contentArr.Length; i++)
            {
                for (int j = contentArr[i].transform.childCount - 1; j >= 0; j--)
                {
                    Destroy(contentArr[i].transform.GetChild(j).gameObject);
                }
            }
        }

        if (curLeftMenuLevel2 != null)
        {
            // For level-2 buttons, LeftMenuCtor.Level is used as the selected mark instead of
            // selectState.
            curLeftMenuLevel2.Level = false;
        }
        curLeftMenuLevel2 = item.GetComponent<LeftMenuCtor>();
        curLeftMenuLevel2.Level = true;
        threePanel.SetActive(true);

        //三级菜单
        for (int i = 0; i < data.SubMenus.Count; i++)
        {
            GameObject obj = Instantiate(btnType[2]);
            obj.transform.SetParent(contentArr[2].transform);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = i.ToString();
            obj.SetActive(true);

            // Level-3 labels use font size 18 regardless of the prefab setting.
            obj.GetComponentInChildren<Text>().fontSize = 18;
            obj.GetComponentInChildren<Text>().text = data.SubMenus[i].Title;
            obj.GetComponent<LeftMenuCtor>().data = data.SubMenus[i];
            obj.GetComponent<Button>().onClick.AddListener(() => OnClickLevel3(obj));
        }
    }

    private void Callback(bool state, GetClientMeunMateResponseData data)
    {
        // A reply that arrives after leaving the 3D scene (scene index 0) is ignored.
        if (ZFTools.IsCurrentScene(0))
            return; //如果已经退出后3D场景 PASS
        if (data.IsOperationSuccess)
        {
            // The whole response is saved, so a later Init or ReadSuccess can restore the menu
            // from the file without a request.
            string json = JsonMapper.ToJson(data);
            ZFTools.SaveLeftMenuTxt(json);
            displayResultData(data.Result, ShareMethods.is3D);
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);

        }
    }

    //点击一级菜单
    public void OnClickLevel1(GameObject item)
    {
        // Assigning 0 empties both page caches through the setter's out-of-range branch before the
        // mode flags are reset.
        curDisplayPage = 0;

        loadData.Clear();
        loadCompletePages.Clear();
        RecordText.text = string.Empty;
        isClickPersonal = false;
        isClickFavriout = false;
        isFavrioutZuhe = false;
        isClickModelTest = false;

        // The enlarged product preview is closed, and its EnterIn flag cleared, so it doesn't stay
        // open over the new list.
        if (BiggerShow.activeSelf)
        {
            BiggerShow.GetComponent<BigShowEnterOrExit>().EnterIn = false;
            BiggerShow.SetActive(false);
        }

        showBtn.gameObject.SetActive(true);
        filtBtn.gameObject.SetActive(true);
        text.gameObject.SetActive(true);
        searchBtn.gameObject.SetActive(false);
        searchInput.gameObject.SetActive(false);

        // ProcessType 1 expands submenus and has no product list, so the favourite tabs are
        // hidden.
        if (item.GetComponent<LeftMenuCtor>().data.ProcessType == 1)
        {
            clickedMenuLevel1(item);
            favrioutGroBtn.gameObject.SetActive(false);
            favrioutProBtn.gameObject.SetActive(false);
            favGreenLine.gameObject.SetActive(false);
        }
        else
        {
            currentLeftMenu = item.GetComponent<LeftMenuCtor>();
            // Clicking another entry moves the selection; clicking the selected one deselects it
            // and hides everything, and then curLeftMenuLevel1 is null, so the type dispatch below
            // is skipped.
            if (curLeftMenuLevel1 != null)        //清除上次选中
            {
                if (curLeftMenuLevel1 != currentLeftMenu)
                {
                    currentLeftMenu.selectState = true;
                    curLeftMenuLevel1.selectState = false;
                    curLeftMenuLevel1 = currentLeftMenu;
                    CloseAllSinglePanel();
                }
                else
                {
                    currentLeftMenu.selectState = false;
                    curLeftMenuLevel1 = null;
                    HideOthers();
                    CloseAllSinglePanel();
                }
            }
            else
            {
                curLeftMenuLevel1 = currentLeftMenu;
                currentLeftMenu.selectState = true;
            }

            string childText = currentLeftMenu.data.Title;
            if (curLeftMenuLevel1 != null)
            {

                filtBtn.gameObject.SetActive(true);
                showBtn.gameObject.SetActive(true);
                // Dispatch by menu Type: 0 opens the search panel, the title "我的" lists the
                // personal products, 2 opens the AI panel, 1 lists favourites. Any Type other than
                // 0–3 lists the menu's own products.
                if (currentLeftMenu.data.Type == 0)
                {
                    ShowSearchPanel();
                }
                else if (childText.Equals("我 的") || childText.Equals("我的"))
                {
                    // Personal mode hides filters and favourite tabs; page 1 then goes through the
                    // GetMiniData request.
                    PageCount = 1;
                    isClickPersonal = true;       //专属情况
                    favrioutGroBtn.gameObject.SetActive(false);
                    favrioutProBtn.gameObject.SetActive(false);
                    favGreenLine.gameObject.SetActive(false);
                    twoOrThreePanel.SetActive(true);
                    showItem.SetActive(true);
                    pagePanel.SetActive(true);
                    text.text = "我的";
                    DestroyExitPrefab();
                    filtBtn.gameObject.SetActive(false);
                    showBtn.gameObject.SetActive(false);
                    curDisplayPage = 1;
                }
                else if (currentLeftMenu.data.Type == 2)
                {//AI 

                    HidePanel();
                    OpenSinglePanel<AIRoomPanel>().Open();
                }
                else if (currentLeftMenu.data.Type == 1)
                {
                    PageCount = 1;
                    DestroyExitPrefab();
                    isClickFavriout = true;
                    twoOrThreePanel.SetActive(true);
                    showItem.SetActive(true);
                    pagePanel.SetActive(true);
                    text.text = string.Empty;
                    favrioutGroBtn.gameObject.SetActive(true);
                    favrioutProBtn.gameObject.SetActive(true);
                    // Switching the product tab on fires its listener only when it was off. The
                    // explicit PageCount and curDisplayPage = 1 below also cover the case where it
                    // was already on.
                    favrioutProBtn.isOn = true;
                    favGreenLine.gameObject.SetActive(true);
                    filtBtn.gameObject.SetActive(false);
                    showBtn.gameObject.SetActive(false);
                    curDisplayPage = 1;
                }
                else if (currentLeftMenu.data.Type == 3)
                {

                }
                else
                {
                    twoOrThreePanel.SetActive(true);
                    showItem.SetActive(true);
                    pagePanel.SetActive(true);
                    filtBtn.gameObject.SetActive(true);
                    showBtn.gameObject.SetActive(true);
                    text.text = item.GetComponent<LeftMenuCtor>().data.Title;
                    currentLeftMenu = item.GetComponent<LeftMenuCtor>();
                    // The previous filter survives only if it was applied on this same menu;
                    // otherwise it is cleared before the first page request.
                    if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
                    {
                        ClearFilter();
                    }

                    // Turns "全部" into empty values, so an all-"全部" selection no longer counts as a
                    // filter in PageIndexChange.
                    if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty) || filtExtra.Count > 0)
                    {
                        filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
                        filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
                        if (filtExtra.Count > 0)
                        {
                            filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
                        }
                    }
                    CloseAllSinglePanel();
                    DestroyExitPrefab();
                    // Page count 1 first, so page 1 passes the setter's range check and is
                    // requested through PageIndexChange.
                    PageCount = 1;
                    curDisplayPage = 1;
                }
            }
        }
    }
    //点击二级目录
    public void OnClickLevel2(GameObject item)
    {
        // Caches are cleared both directly and by assigning 0, so no page of the previous level-2
        // list can be accepted by a late callback.
        loadData.Clear();
        loadCompletePages.Clear();
        curDisplayPage = 0;
        LeftMenuCtor obj = item.GetComponent<LeftMenuCtor>();
        // ProcessType 1 builds level-3 buttons; any other type lists this submenu's products right
        // away.
        if (item.GetComponent<LeftMenuCtor>().data.ProcessType == 1)
        {
            clickedMenuLevel2(item);
            curLeft22 = null;
        }
        else
        {
            filtBtn.gameObject.SetActive(true);
            showBtn.gameObject.SetActive(true);
            DestroyExitPrefab();
            PageCount = 1;
            if (curLeftMenuLevel2 != null)
            {
                curLeftMenuLevel2.Level = false;
                // The previous level-2 mark is cleared, and this button is marked and becomes
                // curLeftMenuLevel2.
                obj.Level = true;
                curLeftMenuLevel2 = obj;
            }
            else
            {
                curLeftMenuLevel2 = obj;
                obj.Level = true;
            }

            threePanel.SetActive(false);
            currentLeftMenu = item.GetComponent<LeftMenuCtor>();
            if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
            {
                ClearFilter();
            }
            curDisplayPage = 1;
            text.text = item.GetComponent<LeftMenuCtor>().data.Title;
            showItem.SetActive(true);
            pagePanel.SetActive(true);
        }
    }
    //点击三级目录
    public void OnClickLevel3(GameObject item)
    {
        // Level-3 items always list products. The resets here match the level-2 path, and the
        // filter is kept only for the menu it was applied on.
        DestroyExitPrefab();
        PageCount = 1;
        loadData.Clear();
        loadCompletePages.Clear();
        filtBtn.gameObject.SetActive(true);
        showBtn.gameObject.SetActive(true);
        currentLeftMenu = item.GetComponent<LeftMenuCtor>();
        if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
        {
            ClearFilter();
        }

        // Both branches do the same paging; the filter branch first turns "全部" into empty values.
        if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty) || filtExtra.Count > 0)
        {
            filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
            filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
            if (filtExtra.Count > 0)
            {
                filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
            }
            curDisplayPage = 1;
            showItem.SetActive(true);
            pagePanel.SetActive(true);
        }
        else
        {
            curDisplayPage = 1;
            showItem.SetActive(true);
            pagePanel.SetActive(true);
        }
        text.text = item.GetComponent<LeftMenuCtor>().data.Title;
    }

    public void RefreshModelTest()
    {
        // Reloads the quality-check list from page 1 with the current mode flags, which are left
        // unchanged.
        DestroyExitPrefab();
        PageCount = 1;

        loadData.Clear();
        loadCompletePages.Clear();
        curDisplayPage = 1;
    }

    public void OnClickModelTest(GameObject item)
    {
        // Quality-check mode lists products across all menus with IsOnlyPendingProductModelTest
        // set when the request is sent.
        isClickPersonal = false;
        isClickFavriout = false;
        isFavrioutZuhe = false;
        isClickModelTest = true;

        HidePanel();
        // A second click on the selected tester entry only deselects it; HidePanel above has
        // already cleared the list.
        if (curLeftMenuLevel1 != null && curLeftMenuLevel1 == item.GetComponent<LeftMenuCtor>())
        {
            curLeftMenuLevel1 = null;
            item.GetComponent<LeftMenuCtor>().selectState = false;
        }
        else
        {
            currentLeftMenu = item.GetComponent<LeftMenuCtor>();
            if (curLeftMenuLevel1 != null)        //清除上次选中
            {
                if (curLeftMenuLevel1 != currentLeftMenu)
                {
                    currentLeftMenu.selectState = true;
                    curLeftMenuLevel1.selectState = false;
                    curLeftMenuLevel1 = currentLeftMenu;
                    CloseAllSinglePanel();
                }
                else
                {
                    currentLeftMenu.selectState = false;
                    curLeftMenuLevel1 = null;
                    HideOthers();
                    CloseAllSinglePanel();
                }
            }
            else
            {
                curLeftMenuLevel1 = currentLeftMenu;
                currentLeftMenu.selectState = true;
            }

            DestroyExitPrefab();
            PageCount = 1;

            loadData.Clear();
            loadCompletePages.Clear();
            filtBtn.gameObject.SetActive(false);
            showBtn.gameObject.SetActive(false);
            favrioutGroBtn.gameObject.SetActive(false);
            favrioutProBtn.gameObject.SetActive(false);
            favGreenLine.gameObject.SetActive(false);
            text.gameObject.SetActive(true);
            searchBtn.gameObject.SetActive(false);
            searchInput.gameObject.SetActive(false);

            text.text = "质 检";
            currentLeftMenu = item.GetComponent<LeftMenuCtor>();
            if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
            {
                ClearFilter();
            }

            // Both branches request page 1. A leftover filter kept for this entry would send
            // PageIndexChange down the filter branch with currentLeftMenu's ID.
            if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty) || filtExtra.Count > 0)
            {
                filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
                filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
                if (filtExtra.Count > 0)
                {
                    filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
                }
                curDisplayPage = 1;
                showItem.SetActive(true);
                pagePanel.SetActive(true);
            }
            else
            {
                curDisplayPage = 1;
                showItem.SetActive(true);
                pagePanel.SetActive(true);
            }
        }
    }

    #region Search

    private void ShowSearchPanel()
    {
        // Shows only the search box and button; no request is made until searchEnter runs.
        HidePanel();
        twoOrThreePanel.SetActive(true);
        showItem.SetActive(true);
        searchBtn.gameObject.SetActive(true);
        searchInput.gameObject.SetActive(true);
        showBtn.gameObject.SetActive(false);
        filtBtn.gameObject.SetActive(false);
        text.gameObject.SetActive(false);

        favrioutGroBtn.gameObject.SetActive(false);
        favrioutProBtn.gameObject.SetActive(false);
        favGreenLine.gameObject.SetActive(false);
    }

    private void SearchInputEnd(string value)
    {
        // Resetting and then assigning page 1 triggers the search request; PageIndexChange reads
        // the text from searchInput itself.
        DestroyExitPrefab();
        PageCount = 1;
        curDisplayPage = 1;
    }
    private void SearchCallback(bool state, GetProductDetailsResponseData data)
    {
        if (ZFTools.IsCurrentScene(0))
            return; //如果已经退出后3D场景 PASS

        // haveResult is set only for a non-empty product list; the checks go level by level
        // because any part of the reply may be null.
        if (data != null)
        {
            if (data.Result != null)
            {
                if (data.Result.Products != null)
                {
                    if (data.Result.Products.Count > 0)
                    {
                        haveResult = true;
                    }
                }

            }
        }

        proLoadingImageGObj.SetActive(false);

        RecorMsg(haveResult ? 1 : 0);
        // userInfoStr carries "page_menuId": "3_12" gives pageIndex "3" and str "12", while "3"
        // alone gives just the page. When it is empty, pageIndex stays "0".
        string pageIndex = "0";
        string str = "0";
        if (!string.IsNullOrEmpty(data.userInfoStr))
        {
            string[] strArr = data.userInfoStr.Split('_');
            if (strArr.Length >= 2)
            {
                pageIndex = strArr[0];
                str = strArr[1];
            }
            else
            {
                pageIndex = strArr[0];
            }
        }

        // Slots for page 1 (or 0) are made here, because PageIndexChange skips createDefGObj for
        // page 1.
        if (int.Parse(pageIndex) <= 1)
            createDefGObj(int.Parse(pageIndex));

        if (state && data.IsOperationSuccess && data.Result.Products.Count >= 0)
        {
            // Renders only a page still registered with a request and not yet done. A reply for a
            // page wiped by a reset (DestroyExitPrefab clears loadData) is dropped.
            if (!loadCompletePages.Contains(pageIndex) && loadData.ContainsKey(pageIndex) && loadData[pageIndex] != null)
            {
                loadCompletePages.Add(pageIndex);

                pagePanel.SetActive(true);
                // Pages are ten records each: RecordCount 23 gives ceil(2.3) = 3 pages.
                PageCount = Mathf.CeilToInt(data.Result.RecordCount / 10f);
                PCDatabase.pcDatabase.insertProductByServiceResponseDatas(data.Result.Products, false);
                // Fills the ten slots of this page; slots past the returned count are hidden, so a
                // last page with 3 items shows slots 0–2.
                for (int i = 0; i < 10; i++)
                {
                    GameObject obj = null;

                    if (ProductParent.Find(pageIndex + "_" + i) != null)
                    {
                        obj = ProductParent.Find(pageIndex + "_" + i).gameObject;

                        if (i < data.Result.Products.Count)
                        {
                            // The product ID and button image URL are stored as names of children
                            // under "recordID", where other components can read them.
                            obj.transform.Find("recordID").Find("ID").name = data.Result.Products[i].ID.ToString();
                            obj.transform.Find("recordID").Find("ButtonImageUrl").name = data.Result.Products[i].ButtonImageUrl;
                            Image image = obj.transform.Find("Image").GetComponent<Image>();
                            if (data.Result.Products[i].ButtonImageUrl != null && gameObject.activeSelf)
                            {
                                DownLoadUIManger.Instance.DownLoadTexture(data.Result.Products[i].ButtonImageUrl, image, data.Result.Products[i].ID.ToString());
                            }
                            string productCompanyID = data.Result.Products[i].ProductCompanyID.ToString();
                            //搜索也展示logo
                            string fileName = ZFTools.GeneralPath + "/Logos/" + productCompanyID + "/" + productCompanyID + ".png";
                            // The company logo is shown only when a local PNG exists for the
                            // product's company ID; otherwise the logo node is hidden.
                            if (ZFTools.isExit(fileName))
                            {
                                Transform trans = obj.transform.Find("logo").Find("logo");
                                trans.gameObject.SetActive(true);

                                Texture texture = ZFTools.ReadTexture(fileName);
                                if (texture != null)
                                {
                                    trans.GetComponent<RawImage>().texture = texture;
                                    //设置图片质量提高
                                    texture.filterMode = FilterMode.Trilinear;
                                    ////设置RectTransform大小自适应图片
                                    int texWidth = texture.width;
                                    int texHeight = texture.height;
                                    //设置宽度
                                    float wSize = 72.0f;
                                    //计算出高度
                                    float hSize = 20.0f;

                                    // Fits the logo into a 72×20 box while keeping its aspect
                                    // ratio. A 144×60 texture scales to 30 high, which is over 20,
                                    // so it becomes 48×20; a 144×20 texture becomes 72×10.
                                    if ((wSize / texWidth) * texHeight > hSize)
                                    {
                                        trans.GetComponent<RectTransform>().sizeDelta = new Vector2((hSize / texHeight) * texWidth, hSize);
                                    }
                                    else
                                    {
                                        trans.GetComponent<RectTransform>().sizeDelta = new Vector2(wSize, (wSize / texWidth) * texHeight);
                                    }
                                }
                            }
                            else
                            {
                                obj.transform.Find("logo").gameObject.SetActive(false);
                            }


                            //mutiMat是在产品是小版时显示的图标
                            GameObject mutiMat = obj.transform.Find("mutiMat").gameObject;
                            mutiMat.SetActive(false);
                            // mutiMat is shown for mini-version products and hidden otherwise,
                            // since reused slots may still show it from an earlier product.
                            if (data.Result.Products[i].IsMiniVersion)
                            {
                                mutiMat.SetActive(true);
                            }

                            DragProductItem drag = obj.GetComponent<DragProductItem>();
                            if (drag == null)
                            {
                                drag = obj.AddComponent<DragProductItem>();
                            }
                            drag.ID = data.Result.Products[i].ID;
                            drag.canShow = data.Result.Products[i].CanShow;
                            drag.guid = string.Empty;
                            // Products the user can't show are greyed to 143/255 per channel;
                            // others are tinted white.
                            obj.transform.Find("Image").GetComponent<Image>().color = drag.canShow ? new Color(1, 1, 1, 1) : new Color(143f / 255f, 143f / 255f, 143f / 255f, 1);
                            obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = BiggerShow;
                            //绑定Tips提示
                            #region  tipsshow
                            string brandStr = null;
                            string priceStr = null;
                            // Tooltip fields keep their "无" defaults when a value is missing; size
                            // needs all three dimensions at zero or above.
                            string sizeStr = "尺寸: 无";
                            string meterStr = "材质说明: 无";
                            if (!string.IsNullOrEmpty(data.Result.Products[i].BrandName))
                            {
                                brandStr = "品牌:" + data.Result.Products[i].BrandName;
                            }

                            if (data.Result.Products[i].DefaultFinallyPrice > 0)
                            {
                                priceStr = "¥" + data.Result.Products[i].DefaultFinallyPrice.ToString();
                            }

                            if (data.Result.Products[i].ModelLength >= 0 && data.Result.Products[i].ModelWidth >= 0 && data.Result.Products[i].ModelHeight >= 0)
                            {
                                sizeStr = string.Format("尺寸: {0}*{1}*{2}", data.Result.Products[i].ModelLength, data.Result.Products[i].ModelWidth, data.Result.Products[i].ModelHeight);
                            }

                            if (!string.IsNullOrEmpty(data.Result.Products[i].MeterialDescription))
                            {
                                meterStr = "材质说明:" + data.Result.Products[i].MeterialDescription;
                            }

                            // Testers get the test button on products with ModelQCStatus 0, when
                            // the slot has a ShowProductTip.
                            if (ZFTools.IsProductModerTester && data.Result.Products[i].ModelQCStatus == 0)
                            {
                                if (obj.transform.GetComponent<ShowProductTip>() != null)
                                {
                                    obj.transform.GetComponent<ShowProductTip>().showTestBtn = true;
                                }
                            }
                            obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().imageUrl = data.Result.Products[i].ImageURL;
                            obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().SetObj(data.Result.Products[i].ID.ToString(), data.Result.Products[i].Name, brandStr, priceStr, sizeStr, meterStr);
                            #endregion
                        }
                        else
                        {
                            obj.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
        }
        // The pager, loading panel and request flag are handled even when the reply failed or was
        // dropped, so the chain can continue.
        SetPageIndex();
        if (LoadingPanel.loadingPanel != null)
            LoadingPanel.loadingPanel.closeLoading();

        beginLoad = false;
        // beginLoad must be cleared before this call, or PageIndexChange would refuse to send the
        // next page.
        loadOtherData(pageIndex);
    }

    #endregion

    #region favrioutCallBack

    /// <summary>
    /// One reply holds every favourite group, so all pages are built and marked complete here; no
    /// further page requests are made.
    /// </summary>
    public void FavrioutZuHeCallBack(bool state, GetFavoriteGroupsReponseResultData data)
    {
        if (ZFTools.IsCurrentScene(0))
            return; //如果已经退出后3D场景 PASS

        if (state && data.ActionResult.Result == "Success")
        {
            // Page 1 is marked done even for an empty result, which keeps loadOtherData from
            // requesting it again.
            loadCompletePages.Add("1");
            showItem.SetActive(true);
            pagePanel.SetActive(true);
            RecorMsg(data.FavoriteGroupRelation.Count);
            if (data.FavoriteGroupRelation.Count > 0)
            {
                // Every page is marked complete and gets hidden slots, which the loop below
                // activates one by one as it fills them.
                PageCount = Mathf.CeilToInt(data.FavoriteGroupRelation.Count / 10f);
                for (int i = 0; i < PageCount; i++)
                {
                    string key = (i + 1).ToString();
                    if (!loadCompletePages.Contains(key))
                    {
                        loadCompletePages.Add((i + 1).ToString());
                    }

                    createDefGObj(i + 1, true);

                }

                for (int i = 0; i < data.FavoriteGroupRelation.Count; i++)
                {
                    GameObject obj;
                    // Maps list index i to slot "x_y" with y = i % 10 and x as page. i=9 gives
                    // x=ceil(0.9)=1, so "1_9". i=10 gives ceil(1.0)=1, then +1 because y is 0, so
                    // "2_0". i=15 gives ceil(1.5)=2, so "2_5".
                    int y = i % 10;
                    int x = 1;
                    if (i > 0)
                    {
                        x = Mathf.CeilToInt(i / 10f);
                    }
                    if (y == 0 && i > 0)
                        x++;

                    if ((ProductParent.Find(x + "_" + y)) != null)
                    {
                        obj = ProductParent.Find(x + "_" + y).gameObject;
                        obj.SetActive(true);
                        // Group slots store the image URL as the first child name under
                        // "recordID"; the logo and mini marker are hidden for groups.
                        obj.transform.Find("recordID").GetChild(0).name = data.FavoriteGroupRelation[i].ImageURL;
                        Image image = obj.transform.Find("Image").GetComponent<Image>();
                        if (data.FavoriteGroupRelation[i].ImageURL != null && gameObject.activeSelf)
                        {
                            StartCoroutine(DownLoadButtonUrl(data.FavoriteGroupRelation[i].ImageURL, image));
                        }

                        string guid = (data.FavoriteGroupRelation[i].GUID).ToString();
                        obj.transform.Find("logo").GetComponentInChildren<Image>().gameObject.SetActive(false);
                        obj.transform.Find("mutiMat").gameObject.SetActive(false);
                        DragProductItem drag = obj.GetComponent<DragProductItem>();
                        if (drag == null)
                        {
                            drag = obj.AddComponent<DragProductItem>();
                        }
                        drag.canShow = true;
                        // The group GUID set here, with canShow forced on, tells DragProductItem
                        // it holds a group instead of a product ID.
                        drag.guid = guid;
                        if (obj.transform.GetComponent<ShowProductTip>() != null)
                        {
                            obj.transform.GetComponent<ShowProductTip>().ShowFavBtn = false;
                        }
                        obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = BiggerShow;
                        obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().SetObj(data.FavoriteGroupRelation[i].ID.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

                    }
                }
            }
            else
            {
                // With no groups, page-1 slots are hidden; childCount only serves as the upper
                // bound for slot indices.
                for (int i = 0; i < ProductParent.childCount; i++)
                {
                    if ((ProductParent.Find(1 + "_" + i)) != null)
                    {
                        GameObject obj = ProductParent.Find(1 + "_" + i).gameObject;
                        obj.SetActive(false);
                    }
                }
                PageCount = 1;
            }
        }
        else
        {
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
        }
        SetPageIndex();
        if (LoadingPanel.loadingPanel != null)
            LoadingPanel.loadingPanel.closeLoading();
        // No loadOtherData here, since every group page was already filled by this reply.
        beginLoad = false;
    }

    #endregion

    private void HideOthers()
    {
        // Empties the product list and closes every product-related panel, leaving menu buttons as
        // they are.
        DestroyExitPrefab();
        showItem.SetActive(false);
        pagePanel.SetActive(false);
        twoOrThreePanel.SetActive(false);
        threePanel.SetActive(false);
        HideProdcutView();
    }

    #region NetWork通讯

    private int ExecutionLogID;
    public void personGetProducts(GetProductsRequestData data, bool IsProduct)
    {
        // The loading image shows only while no slots exist, that is, for the first page after a
        // reset.
        if (ProductParent.childCount == 0)
        {
            proLoadingImageGObj.SetActive(true);
        }
        // IsProduct selects the renderer: ProductCallBack for menu, filter and favourite lists,
        // SearchCallback for keyword search. Search requests also have the quality-check flag
        // cleared to null.
        if (IsProduct)
        {
             ExecutionLogID = 0;
            PCController.pcController.personGetProducts(data, ProductCallBack);
        }

        else
        {
             ExecutionLogID = 0;
            data.IsOnlyPendingProductModelTest = null;
            PCController.pcController.personGetProducts(data, SearchCallback);
        }
    }

    /// <summary>
    /// Handles menu, filter, favourite, personal and quality-check pages. It drops replies whose
    /// menu ID no longer matches the selection, renders the page into its slots, and then chains
    /// the next page load.
    /// </summary>
    private void ProductCallBack(bool state, GetProductDetailsResponseData data)
    {
        if (ZFTools.IsCurrentScene(0))
            return; //如果已经退出后3D场景 PASS

        string pageIndex = "0";
        string str = "0";
        if (!string.IsNullOrEmpty(data.userInfoStr))
        {
            string[] strArr = data.userInfoStr.Split('_');
            if (strArr.Length >= 2)
            {
                pageIndex = strArr[0];
                str = strArr[1];
            }
            else
            {
                pageIndex = strArr[0];
            }
        }
        if (proLoadingImageGObj != null)
            proLoadingImageGObj.SetActive(false);
        if (int.Parse(pageIndex) <= 1)
        {
            createDefGObj(int.Parse(pageIndex));
        }
        if (state && data.IsOperationSuccess)
        {
            bool canShow = true;
            int leftId = 0;
            // Stale-reply guard: "2_15" while menu 20 is selected is dropped. A menu ID of 0, or
            // text that isn't a number, skips the check.
            if (currentLeftMenu != null && currentLeftMenu.data != null &&
                int.TryParse(str, out leftId))
            {
                if (leftId != 0 && leftId != currentLeftMenu.data.ID)
                {
                    //menu changed return
                    canShow = false;
                }
            }
            if (canShow && !loadCompletePages.Contains(pageIndex) && loadData.ContainsKey(pageIndex) && loadData[pageIndex] != null)
            {
                loadCompletePages.Add(pageIndex);
                if (showItem != null)
                {
                    showItem.SetActive(true);
                }
                if (pagePanel != null)
                {
                    pagePanel.SetActive(true);
                }
                // Filter chips are added with each rendered page; CreateFiltButon skips names
                // already present.
                ShowFiltButton();

                PageCount = Mathf.CeilToInt(data.Result.RecordCount / 10f);

                // The "no data" text is set only from the first page's reply, and only when it
                // holds no products.
                if (data.Result != null && int.Parse(pageIndex) <= 1)
                {
                    if (data.Result.Products == null || data.Result.Products.Count <= 0)
                    {
                        RecorMsg(data.Result.Products.Count);
                    }
                    
                }
                
                // With products, they are stored in the local database and filled into the page's
                // ten slots; otherwise the page's slots are hidden and the pager falls back to one
                // page.
                if (data.Result.Products.Count > 0 && data.Result.RecordCount > 0)
                {
                    PCDatabase.pcDatabase.insertProductByServiceResponseDatas(data.Result.Products, false);
                    for (int i = 0; i < 10; i++)
                    {
                        if (ProductParent.Find(pageIndex + "_" + i) != null)
                        {
                            GameObject obj = ProductParent.Find(pageIndex + "_" + i).gameObject;

                            if (i < data.Result.Products.Count)
                            {
                                obj.transform.Find("recordID").Find("ID").name = data.Result.Products[i].ID.ToString();
                                obj.transform.Find("recordID").Find("ButtonImageUrl").name = data.Result.Products[i]
                                    .ButtonImageUrl;
                                Image image = obj.transform.Find("Image").GetComponent<Image>();
                                if (data.Result.Products[i].ButtonImageUrl != null && gameObject.activeSelf)
                                {
                                    DownLoadUIManger.Instance.DownLoadTexture(data.Result.Products[i].ButtonImageUrl, image,
                                        data.Result.Products[i].ID.ToString());
                                }
                                string productCompanyID = data.Result.Products[i].ProductCompanyID.ToString();
                                //10月22日新增logo显示
                                string fileName = ZFTools.GeneralPath + "/Logos/" + productCompanyID + "/" + productCompanyID +
                                                  ".png";

                                GameObject mutiObj = obj.transform.Find("mutiMat").gameObject;
                                if (mutiObj != null)
                                {
                                    mutiObj.SetActive(false);
                                    // The mini-version marker appears only for products the user
                                    // may show.
                                    if (data.Result.Products[i].CanShow && data.Result.Products[i].IsMiniVersion)
                                    {
                                        mutiObj.SetActive(true);
                                    }
                                }

                                if (ZFTools.isExit(fileName))
                                {
                                    Transform trans = obj.transform.Find("logo").Find("logo");

                                    trans.gameObject.SetActive(true);
                                    Texture texture = ZFTools.ReadTexture(fileName);

                                    if (texture != null)
                                    {
                                        trans.GetComponent<RawImage>().texture = texture;
                                        //设置图片质量提高
                                        texture.filterMode = FilterMode.Trilinear;
                                        ////设置RectTransform大小自适应图片
                                        int texWidth = texture.width;
                                        int texHeight = texture.height;
                                        //设置宽度
                                        float wSize = 72.0f;
                                        //计算出高度
                                        float hSize = 20.0f;

                                        if ((wSize / texWidth) * texHeight > hSize)
                                        {
                                            trans.GetComponent<RectTransform>().sizeDelta = new Vector2((hSize / texHeight) * texWidth, hSize);
                                        }
                                        else
                                        {
                                            trans.GetComponent<RectTransform>().sizeDelta = new Vector2(wSize, (wSize / texWidth) * texHeight);
                                        }
                                    }
                                }
                                else
                                {
                                    obj.transform.Find("logo").gameObject.SetActive(false);
                                }


                                DragProductItem drag = obj.GetComponent<DragProductItem>();
                                if (drag == null)
                                {
                                    drag = obj.AddComponent<DragProductItem>();
                                }
                                drag.ID = data.Result.Products[i].ID;
                                drag.canShow = data.Result.Products[i].CanShow;
                                drag.guid = string.Empty;
                                // Locked products are greyed and show the "Vip" badge. Their tip
                                // and drag components are removed, and clicking opens the VIP
                                // panel instead.
                                if (!drag.canShow)
                                {
                                    obj.transform.Find("Image").GetComponent<Image>().color = new Color(143f / 255f, 143f / 255f, 143f / 255f, 1);
                                    obj.transform.Find("Vip").gameObject.SetActive(true);
                                    if (obj.transform.GetComponent<ShowProductTip>() != null)
                                    {
                                        Destroy(obj.GetComponent<ShowProductTip>());
                                    }
                                    Destroy(obj.GetComponent<DragProductItem>());
                                    obj.GetComponent<Button>().onClick.AddListener(() =>
                                    {
                                        VipPanel.Instance.Open(() => { });
                                    }
                                        );
                                }

                                if (obj.transform.GetComponent<ShowProductTip>() != null)
                                {
                                    obj.GetComponent<ShowProductTip>().SetFavSprite(data.Result.Products[i].IsCustomerFavorite);
                                    obj.GetComponent<ShowProductTip>().ID = data.Result.Products[i].ID;
                                }

                                obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = BiggerShow;
                                //绑定Tips提示
                                #region  tipsshow
                                string brandStr = null;
                                string priceStr = null;
                                string sizeStr = "尺寸: 无";
                                string meterStr = "材质说明: 无";
                                if (!string.IsNullOrEmpty(data.Result.Products[i].BrandName))
                                {
                                    brandStr = "品牌" + ": " + data.Result.Products[i].BrandName;
                                }

                                if (data.Result.Products[i].DefaultFinallyPrice > 0)
                                {
                                    priceStr = "¥" + data.Result.Products[i].DefaultFinallyPrice.ToString();
                                }

                                if (data.Result.Products[i].ModelLength >= 0 && data.Result.Products[i].ModelWidth >= 0 && data.Result.Products[i].ModelHeight >= 0)
                                {
                                    sizeStr = string.Format("尺寸: {0}*{1}*{2}", data.Result.Products[i].ModelLength, data.Result.Products[i].ModelWidth, data.Result.Products[i].ModelHeight);
                                }

                                if (!string.IsNullOrEmpty(data.Result.Products[i].MeterialDescription))
                                {
                                    meterStr = "材质说明:" + data.Result.Products[i].MeterialDescription;
                                }

                                if (ZFTools.IsProductModerTester && data.Result.Products[i].ModelQCStatus == 0)
                                {
                                    obj.transform.GetComponent<ShowProductTip>().showTestBtn = true;
                                }
                                obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().imageUrl = data.Result.Products[i].ImageURL;
                                obj.transform.Find("Tip").GetComponent<MouseEnterOrExit>().SetObj(data.Result.Products[i].ID.ToString(), data.Result.Products[i].Name, brandStr, priceStr, sizeStr, meterStr);
                                #endregion
                            }
                            else
                            {
                                obj.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    // An empty page hides its slots and resets the pager to one page, overriding
                    // the count computed above.
                    for (int i = 0; i < 10; i++)
                    {
                        if (ProductParent.Find(pageIndex + "_" + i) != null)
                        {
                            GameObject obj = ProductParent.Find(pageIndex + "_" + i).gameObject;
                            obj.SetActive(false);
                        }
                    }
                    PageCount = 1;
                }
            }
        }
        else
        {
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
        }
        SetPageIndex();
        if (LoadingPanel.loadingPanel != null)
            LoadingPanel.loadingPanel.closeLoading();
        if (ExecutionLogID != 0)
            PCController.pcController.personExecutionLogEnd(ExecutionLogID, personExecutionLogEndcallback);
        // Same ordering as SearchCallback: clear beginLoad first so loadOtherData can send the
        // next request.
        beginLoad = false;
        loadOtherData(pageIndex);
    }

    private void loadOtherData(string loadedPageNum)
    {
        // Nothing is chained after a reset has emptied loadData, which ends the prefetch chain.
        if (loadData.Count <= 0)
            return;

        // Priority order: the displayed page, then the next page (only while curDisplayPage + 1 is
        // below PageCount), then the previous page, then the first registered page not yet
        // rendered. With PageCount 5 on page 2 once page 2 is done, page 3 comes first, then page
        // 1, then any pages registered through the page box.
        if (!loadCompletePages.Contains(curDisplayPage.ToString()))
        {
            PageIndexChange(curDisplayPage);
        }
        else if (!loadCompletePages.Contains((curDisplayPage + 1).ToString()) && curDisplayPage + 1 < PageCount)
        {
            PageIndexChange((curDisplayPage + 1));
        }
        else if ((curDisplayPage - 1) > 0 && !loadCompletePages.Contains((curDisplayPage - 1).ToString()))
        {
            PageIndexChange((curDisplayPage - 1));
        }
        else
        {
            foreach (string value in loadData.Keys)
            {

                if (!string.IsNullOrEmpty(value))
                {
                    if (!loadCompletePages.Contains(value))
                    {
                        // The loop breaks right after this call because PageIndexChange replaces
                        // this key's entry in loadData, which would invalidate the running
                        // enumeration.
                        PageIndexChange(int.Parse(value));
                        break;
                    }

                }
            }
        }

    }

    private void personExecutionLogEndcallback(bool isSuceess, ExecutionLogEndResponseResultData data)
    {

    }

    #endregion

    #region Function methods

    private void DestroyExitPrefab()
    {
        // Stopping coroutines halts pending DownLoadButtonUrl loads, so they can't write into
        // slots of a list that is being cleared.
        StopAllCoroutines();
        beginLoad = false;
        loadData.Clear();
        loadCompletePages.Clear();
        parent.localPosition = new Vector3(parent.localPosition.x, 0, parent.localPosition.z);
        // Assigning 0 also resets displayPage to PageCount via the setter's out-of-range branch,
        // and leaves the caches empty.
        curDisplayPage = 0;
       
        if (ProductParent.childCount > 0)
        {
            for (int i = ProductParent.childCount - 1; i >= 0; i--)
            {
                // DestroyImmediate removes slots at once, so createDefGObj's name lookup later in
                // the same frame creates fresh slots instead of finding the old ones.
                DestroyImmediate(ProductParent.GetChild(i).gameObject);
            }
        }
        for (int i = parent.GetChild(0).childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(0).GetChild(i).gameObject);
        }

        for (int i = showFilteTextParent.childCount - 1; i >= 0; i--)
        {
            Destroy(showFilteTextParent.GetChild(i).gameObject);
        }

        // Undoes the 20-unit downward shift that ShowFiltButton applies when filter chips are
        // present.
        ScrollRect.transform.localPosition = new Vector3(0, 0, 0);
    }

    #endregion

    #region Filter

    private List<MaterialButtonNode> _materialNode = new List<MaterialButtonNode>();
    private List<StyleButtonNode> _styleNode = new List<StyleButtonNode>();
    private List<ExtraButtonNode> _extraNode = new List<ExtraButtonNode>();
    /// <summary>
    /// Holds at most one ExtraValue, because ClickExtraData clears it before adding. Elsewhere only
    /// Values[0] of that entry is read.
    /// </summary>
    private List<ExtraValue> filtExtra = new List<ExtraValue>();

    private void ShowFiltButton()
    {

        // One chip per active filter value; with any chip present the product list shifts down 20
        // units to make room.
        if (!filtMaterail.Equals(string.Empty))
        {
            CreateFiltButon(filtMaterail);
        }
        if (!filtStyle.Equals(string.Empty))
        {
            CreateFiltButon(filtStyle);
        }
        if (filtExtra.Count > 0)
        {
            CreateFiltButon(filtExtra[0].Values[0]);
        }
        if (showFilteTextParent.childCount > 0)
        {
            ScrollRect.transform.localPosition = new Vector3(0, -20, 0);
        }
    }

    private void CreateFiltButon(string name)
    {
        // Chips are named after their value, so the same value is never shown twice.
        if (showFilteTextParent.Find(name) == null)
        {
            GameObject obj = GameObject.Instantiate(filtButton);
            obj.name = name;
            obj.transform.SetParent(showFilteTextParent, false);
            obj.GetComponentInChildren<Text>().text = name;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<Image>().color = PCController.textGreenColor;
            obj.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    private void HideProdcutView()
    {
        // The product panel closes with its slide animation, while pager and filter panel are
        // hidden at once.
        showItem.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
        pagePanel.SetActive(false);
        filterPanel.SetActive(false);
    }

    private IEnumerator DownLoadButtonUrl(string str, Image image)
    {
        // Loads a favourite-group image by URL; on success it sizes the image to 135×135, centres
        // it and sets the sprite. Errors leave the image unchanged.
        WWW www = new WWW(str);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D texture2D = www.texture;
            Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                    new Vector2(0.5f, 0.5f));

            if (image != null)
            {
                RectTransform trans = (RectTransform)image.transform;
                if (trans != null)
                {
                    trans.sizeDelta = new Vector2(135, 135);
                    trans.localPosition = Vector3.zero;
                    image.sprite = sprite;
                }
            }
        }
    }

    [Obsolete("Instead DownLoadUIManger")]
    private IEnumerator DownTitleImageUrl(LeftMenuCtor obj)
    {
        WWW www = new WWW(obj.data.TitleImageUrl);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error) && obj != null)
        {
            Texture2D texture2D = www.texture;
            Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                    new Vector2(0.5f, 0.5f));
            obj.spriteNo = sprite;
            obj.selectState = false;

        }
    }

    private IEnumerator DownTitleSelectedImageUrl(LeftMenuCtor obj)
    {
        // Downloads the selected-title image and stores it as the button's spriteYes; failed
        // downloads leave it unset.
        WWW www = new WWW(obj.data.TitleSelectedImageUrl);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error) && obj != null)
        {
            Texture2D texture2D = www.texture;
            Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                    new Vector2(0.5f, 0.5f));
            obj.spriteYes = sprite;

        }
    }
    /// <summary>
    /// 重置筛选条件
    /// </summary>
    private void ResetFilter()
    {
        // Clears the stored filter and tempMenuCtor, then highlights index 0 of each group, which
        // is the "全部" button, and un-highlights the rest.
        filtMaterail = string.Empty;
        filtStyle = string.Empty;
        filtExtra.Clear();
        tempMenuCtor = null;
       
        if (_materialNode.Count > 0)
        {
            for (int i = 0; i < _materialNode.Count; i++)
            {
                if (i == 0)
                {
                    _materialNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                    _materialNode[i].item.GetComponentInChildren<Text>().color = Color.white;
                }
                else
                {
                    _materialNode[i].item.GetComponent<Image>().color = Color.white;
                    _materialNode[i].item.GetComponentInChildren<Text>().color = Color.black;
                }
            }
        }
        if (_styleNode.Count > 0)
        {
            for (int i = 0; i < _styleNode.Count; i++)
            {
                if (i == 0)
                {
                    _styleNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                    _styleNode[i].item.GetComponentInChildren<Text>().color = Color.white;
                }
                else
                {
                    _styleNode[i].item.GetComponent<Image>().color = Color.white;
                    _styleNode[i].item.GetComponentInChildren<Text>().color = Color.black;
                }
            }
        }
        if (_extraNode.Count > 0)
        {
            for (int i = 0; i < _extraNode.Count; i++)
            {
                if (i == 0)
                {
                    _extraNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                    _extraNode[i].item.GetComponentInChildren<Text>().color = Color.white;
                }
                else
                {
                    _extraNode[i].item.GetComponent<Image>().color = Color.white;
                    _extraNode[i].item.GetComponentInChildren<Text>().color = Color.black;
                }
            }
        }
    }

    /// <summary>
    /// 获取筛选条件回调
    /// </summary>
    /// <param name="isSucess"></param>
    /// <param name="resultData"></param>
    private void getFilterDataCallback(bool isSucess, GetFilterDataResponseData resultData)
    {
        if (ZFTools.IsCurrentScene(0))
            return; //如果已经退出后3D场景 PASS

        // The loading notice is hidden for both success and failure replies.
        filterPanel.transform.Find("FilterLoadingAlert").gameObject.SetActive(false);
        if (isSucess && resultData.IsOperationSuccess)
        {
            //材质
            List<string> tempMaterila = resultData.Result.Materials;
            //样式
            List<string> tempStyle = resultData.Result.Styles;
            //extradata
            List<ClientMeunFilterProductExtraData> tempExtra = resultData.Result.ProductExtraData;

            //删除为空的
            if (tempMaterila.Count > 0)
            {
                // Empty entries are removed in place; i-- re-checks the item that slid into the
                // removed slot.
                for (int i = 0; i < tempMaterila.Count; i++)
                {
                    if (string.IsNullOrEmpty(tempMaterila[i]))
                    {
                        tempMaterila.RemoveAt(i);
                        i--;
                    }
                }
                // "全部" is inserted at index 0 only while the buttons are built, then removed
                // again, so button index 0 always means "all".
                tempMaterila.Insert(0, "全部");

                CreateMaterial("材质", tempMaterila);

                tempMaterila.RemoveAt(0);
            }

            if (tempStyle.Count > 0)
            {
                for (int i = 0; i < tempStyle.Count; i++)
                {
                    if (string.IsNullOrEmpty(tempStyle[i]))
                    {
                        tempStyle.RemoveAt(i);
                        i--;
                    }
                }
                tempStyle.Insert(0, "全部");

                CreateStyle("风格", tempStyle);

                tempStyle.RemoveAt(0);
            }

            //顺便把"全部" 移去 加上默认的"类别"
            if (tempExtra.Count > 0)
            {
                // Existing "全部" extra values are removed too, so only the synthetic entry (ConfID
                // 0) sits at index 0 and means no extra filter.
                for (int i = 0; i < tempExtra.Count; i++)
                {
                    if (string.IsNullOrEmpty(tempExtra[i].Value) || tempExtra[i].Value.Equals("全部"))
                    {
                        tempExtra.RemoveAt(i);
                        i--;
                    }
                }
                tempExtra.Insert(0, new ClientMeunFilterProductExtraData { ConfID = 0, ConfDescription = "类别", Value = "全部" });

                CreateExtraData("类别", tempExtra);

                tempExtra.RemoveAt(0);
            }
        }
        else
        {
            // On failure no filter groups are built, and the panel stays empty.
            PCController.pcController.toServerErrorAlert(resultData, "GetFilterData", false);
        }
    }
    /// <summary>
    /// 显示筛选界面
    /// </summary>
    private void FilterView()
    {
        // Opening filters needs a selected menu, because the filter options are fetched for
        // currentLeftMenu's ID.
        RecorMsg(1);
        if (currentLeftMenu != null)
        {
            HideProdcutView();
            filterPanel.SetActive(true);

            // The panel is rebuilt from the server on every open; old titles and button groups are
            // destroyed first.
            if (filtParent.childCount > 0)
            {
                for (int i = filtParent.childCount - 1; i >= 0; i--)
                {
                    Destroy(filtParent.GetChild(i).gameObject);
                }
            }
            filterPanel.transform.Find("FilterLoadingAlert").gameObject.SetActive(true);
            PCController.pcController.getFilterData(currentLeftMenu.data.ID, getFilterDataCallback);
        }
        else
        {
            PCController.pcController.showAlertMessage("请先选择类别", 3);
        }

    }
    /// <summary>
    /// 搭建材质
    /// </summary>
    /// <param name="tempMaterila"></param>
    private void CreateMaterial(string title, List<string> tempMaterila)
    {
        //按钮
        _materialNode.Clear();
        // Buttons are named by list index; ClickMaterail parses that name back to find its node,
        // so names must stay plain integers.
        GameObject oo = tempFilterGame(title);

        for (int i = 0; i < tempMaterila.Count; i++)
        {
            GameObject tempFilter = GameObject.Instantiate(filtButton);
            tempFilter.name = i.ToString();
            tempFilter.transform.SetParent(oo.transform);
            tempFilter.transform.localEulerAngles = Vector3.zero;
            tempFilter.transform.localScale = Vector3.one;
            tempFilter.transform.Find("Text").GetComponent<Text>().text = tempMaterila[i];

            tempFilter.transform.GetComponent<Button>().onClick.AddListener(() => ClickMaterail(tempFilter));

            MaterialButtonNode tempMater = new MaterialButtonNode();
            tempMater.item = tempFilter;
            tempMater.value = tempMaterila[i];

            _materialNode.Add(tempMater);
            //默认第一个
            if (tempMenuCtor != null && tempMenuCtor == currentLeftMenu)
            {
                ClickDefaultMaterial();
            }
            else if (i == 0)
            {
                ClickMaterail(tempFilter);
            }
        }
    }
    private string filtMaterail = string.Empty;
    private void ClickDefaultMaterial()
    {
        foreach (MaterialButtonNode item in _materialNode)
        {
            // An empty stored value matches the "全部" button, because FilterSearch turns "全部" into
            // an empty string.
            if (item.value.Equals(filtMaterail) || (String.IsNullOrEmpty(filtMaterail) && item.value.Equals("全部")))
            {
                item.item.GetComponent<Image>().color = PCController.textGreenColor;
                item.item.GetComponentInChildren<Text>().color = Color.white;
            }
            else {
                item.item.GetComponent<Image>().color = Color.white;
                item.item.GetComponentInChildren<Text>().color = Color.black;
            }
        }


    }

    private void ClickMaterail(GameObject go)
    {
        // Highlights the clicked button, dims the others and stores its value; the value takes
        // effect only when FilterSearch runs.
        int index = int.Parse(go.name);
        for (int i = 0; i < _materialNode.Count; i++)
        {
            if (index == i)
            {
                _materialNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                _materialNode[i].item.GetComponentInChildren<Text>().color = Color.white;
                filtMaterail = _materialNode[i].value;
            }
            else
            {
                _materialNode[i].item.GetComponent<Image>().color = Color.white;
                _materialNode[i].item.GetComponentInChildren<Text>().color = Color.black;
            }
        }
    }
    /// <summary>
    /// 搭建风格
    /// </summary>
    /// <param name="tempStyle"></param>
    private void CreateStyle(string title,List<string> tempStyle)
    {
        // Same scheme as CreateMaterial: index-named buttons, with the default choice taken from
        // the applied filter or index 0.
        GameObject oo = tempFilterGame(title);
        _styleNode.Clear();
        for (int i = 0; i < tempStyle.Count; i++)
        {
            GameObject tempFilter = GameObject.Instantiate(filtButton);
            tempFilter.name = i.ToString();
            tempFilter.transform.SetParent(oo.transform);
            tempFilter.transform.localEulerAngles = Vector3.zero;
            tempFilter.transform.localScale = Vector3.one;
            tempFilter.transform.Find("Text").GetComponent<Text>().text = tempStyle[i];
            tempFilter.transform.GetComponent<Button>().onClick.AddListener(() => ClickStyle(tempFilter));
            StyleButtonNode tempStyleNode = new StyleButtonNode();
            tempStyleNode.item = tempFilter;
            tempStyleNode.value = tempStyle[i];
            _styleNode.Add(tempStyleNode);
            //默认第一个
            if (tempMenuCtor != null && tempMenuCtor == currentLeftMenu)
            {
                ClickDefaultStyle();
            }
            else if (i == 0)
            {
                ClickStyle(tempFilter);
            }
        }
    }
    private string filtStyle = string.Empty;
    private void ClickDefaultStyle()
    {
        foreach (StyleButtonNode item in _styleNode)
        {
            if (item.value.Equals(filtStyle) || (String.IsNullOrEmpty(filtStyle) && item.value.Equals("全部")))
            {
                item.item.GetComponent<Image>().color = PCController.textGreenColor;
                item.item.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                item.item.GetComponent<Image>().color = Color.white;
                item.item.GetComponentInChildren<Text>().color = Color.black;
            }
        }
    }

    private void ClickStyle(GameObject go)
    {
        int index = int.Parse(go.name);
        for (int i = 0; i < _styleNode.Count; i++)
        {
            if (index == i)
            {
                _styleNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                _styleNode[i].item.GetComponentInChildren<Text>().color = Color.white;
                // Stores the clicked style; "全部" is kept as is until FilterSearch or a menu click
                // turns it into empty.
                filtStyle = _styleNode[i].value;
            }
            else
            {
                _styleNode[i].item.GetComponent<Image>().color = Color.white;
                _styleNode[i].item.GetComponentInChildren<Text>().color = Color.black;
            }
        }
    }
    /// <summary>
    /// 搭建extraData
    /// </summary>
    /// <param name="tempExtra"></param>
    private void CreateExtraData(string title,List<ClientMeunFilterProductExtraData> tempExtra)
    {
        //按钮
        GameObject oo = tempFilterGame(title);
        _extraNode.Clear();
        for (int i = 0; i < tempExtra.Count; i++)
        {
            GameObject tempFilter = GameObject.Instantiate(filtButton);
            tempFilter.name = i.ToString();
            tempFilter.transform.SetParent(oo.transform);
            tempFilter.transform.localEulerAngles = Vector3.zero;
            tempFilter.transform.localScale = Vector3.one;
            tempFilter.transform.Find("Text").GetComponent<Text>().text = tempExtra[i].Value;
            tempFilter.transform.GetComponent<Button>().onClick.AddListener(() => ClickExtraData(tempFilter));

            ExtraButtonNode tempExtraNode = new ExtraButtonNode();
            tempExtraNode.item = tempFilter;
            tempExtraNode.value = tempExtra[i].Value;
            tempExtraNode.id = tempExtra[i].ConfID;
            _extraNode.Add(tempExtraNode);

            //默认第一个
            if (tempMenuCtor != null && tempMenuCtor == currentLeftMenu)
            {
                if (tempExtra.Count > 0)
                {
                    ClickDefaultExtraData();
                }
            }
            else if (i == 0)
            {
                ClickExtraData(tempFilter);
            }
        }
    }

    private void ClickDefaultExtraData()
    {
        // With no extra filter stored, no button is recoloured.
        if (filtExtra.Count <= 0)
            return;
        foreach (var item in _extraNode)
        {
            if (item.value.Equals(filtExtra[0].Values[0]) || (String.IsNullOrEmpty(filtExtra[0].Values[0]) && item.value.Equals("全部")))
            {
                item.item.GetComponent<Image>().color = PCController.textGreenColor;
                item.item.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                item.item.GetComponent<Image>().color = Color.white;
                item.item.GetComponentInChildren<Text>().color = Color.black;

            }
        }

    }

    private void ClickExtraData(GameObject go)
    {
        if (filtExtra.Count > 0)
        {
            filtExtra.Clear();
        }

        int index = int.Parse(go.name);

        for (int i = 0; i < _extraNode.Count; i++)
        {
            if (index == i)
            {
                _extraNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                _extraNode[i].item.GetComponentInChildren<Text>().color = Color.white;
                // Index 0 is the synthetic "全部" entry and leaves no extra filter. Any other index
                // stores one ExtraValue with that entry's ConfID and its value as the single
                // element of Values.
                if (index == 0)  //全部
                {
                    filtExtra.Clear();
                }
                else
                {
                    ExtraValue tempValue = new ExtraValue();
                    tempValue.ExtraConfID = _extraNode[i].id;
                    string[] strArr = { _extraNode[i].value };
                    tempValue.Values = strArr;
                    filtExtra.Add(tempValue);
                }
            }
            else
            {
                _extraNode[i].item.GetComponent<Image>().color = Color.white;
                _extraNode[i].item.GetComponentInChildren<Text>().color = Color.black;
            }
        }
    }

    private GameObject tempFilterGame(string title)
    {
        // Each call appends a title label and then an empty button container to filtParent, so
        // sections appear in call order: material, style, category.
        GameObject tempMater = GameObject.Instantiate(filtTitleText);

        tempMater.GetComponent<Text>().text = title;

        tempMater.transform.SetParent(filtParent);
        tempMater.transform.localEulerAngles = Vector3.zero;
        tempMater.transform.localScale = Vector3.one;

        GameObject go = GameObject.Instantiate(filterContentPanel);

        go.transform.SetParent(filtParent);
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// 点击筛选的搜索按钮
    /// </summary>
    private void FilterSearch()
    {
        // The list is reset before the values are normalised, and page 1 then goes through
        // PageIndexChange's filter branch when any value remains set.
        DestroyExitPrefab();

        filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
        filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;

        if (filtExtra.Count > 0)
        {
            filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
        }

        filterPanel.SetActive(false);
        showItem.SetActive(true);
        pagePanel.SetActive(true);
        curDisplayPage = 1;

        // The node lists are cleared here; FilterView rebuilds them from the server the next time
        // the panel opens.
        _materialNode.Clear();
        _styleNode.Clear();
        _extraNode.Clear();

        // Remembers the menu this filter belongs to, so later clicks on the same menu keep it.
        if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
        {
            tempMenuCtor = currentLeftMenu;
        }
    }
    private void ClearFilter()
    {
        filtMaterail = string.Empty;
        filtStyle = string.Empty;
        filtExtra.Clear();
    }

    private GetProductsRequestData GetData(int? searchId, string key, int pageIndex)
    {
        // Convenience overloads fill the remaining fields with no favourite flag, no material, no
        // style and no extra values.
        return GetData(searchId, key, pageIndex, false);
    }

    private GetProductsRequestData GetData(int? serachId, string key, int pageIndex, bool isFavriout)
    {
        return GetData(serachId, key, pageIndex, isFavriout, string.Empty, string.Empty, null);

    }

    private GetCustomerMiniProductsRequestData GetMiniData(int pageIndex)
    {
        // Personal-product request for ten items per page, matching the ten slots per page.
        GetCustomerMiniProductsRequestData data = new GetCustomerMiniProductsRequestData
        {
            CustomerID = ZFTools.GetCustomerID(),
            PageIndex = pageIndex,
            PageSize = 10
        };
        return data;
    }
    private GetProductsRequestData GetData(int? searchId, string key, int pageIndex, bool isFavriout, string material, string style, List<ExtraValue> value)
    {
        // PageSize 10 must stay equal to the slot count in createDefGObj and the divisor in the
        // PageCount calculations, or products would be dropped or pages miscounted.
        return new GetProductsRequestData
        {
            CustomerID = ZFTools.GetCustomerID(),
            IsProductPortal = false,
            PurposeType = 0,
            FromPrice = 0f,
            ToPrice = 999999f,
            SearchKey = key,
            Meterial = material,
            Style = style,
            ProdutExtraValues = value,
            PageIndex = pageIndex,
            PageSize = 10,
            OrderByType = 0,
            isShowIn3D = true,
            IsOlnyCustomerFavorite = isFavriout,
            IsOnlyPendingProductModelTest = false,
            ClientMenuID = searchId,
            IsDescending = true,
        };
    }


    #endregion

    /// <summary>
    /// Takes no parameters, so the Destroy(obj) calls in this class still resolve to
    /// UnityEngine.Object.Destroy. It clears the selected menu and page caches and puts the pager
    /// on page 1.
    /// </summary>
    private void Destroy()
    {
        currentLeftMenu = null;
        PageCount = 1;
        curDisplayPage = 1;
        loadData.Clear();
        loadCompletePages.Clear();
    }

    private void RecorMsg(int count)
    {
        // Zero or a negative count shows the "目前暂无数据" no-data text; any positive count clears it.
        if (count <= 0)
        {
            RecordText.text = "目前暂无数据";
        }
        else
        {
            RecordText.text = string.Empty;
        }
    }

    #region AI

    public void CloseActivityPanel()
    {
            // Re-runs the click handler on the selected level-1 button, and clicking the selected
            // button again deselects it. The "tester" entry goes through OnClickModelTest,
            // everything else through clickedMenuLevel1.
            if (curLeftMenuLevel1 != null)
            {
                if (curLeftMenuLevel1.gameObject.name == "tester")
                {
                    OnClickModelTest(curLeftMenuLevel1.gameObject);
                }
                else
                {
                    clickedMenuLevel1(curLeftMenuLevel1.gameObject);
                }
            }
        HidePanel();
    }

    private void HidePanel()
    {
        // Clears the product list and closes every content panel, side panel and status text,
        // while keeping menu buttons and selection.
        DestroyExitPrefab();
        twoOrThreePanel.SetActive(false);
        threePanel.SetActive(false);
        pagePanel.SetActive(false);
        showItem.SetActive(false);
        filterPanel.SetActive(false);
        CloseAllSinglePanel();
        RecordText.text = String.Empty;
    }
    #endregion

    public override void Close()
    {
        // Stops image downloads and frees the request flag before deselecting, so no chained load
        // continues after closing.
        base.Close();
        StopAllCoroutines();
        beginLoad = false;
        CloseActivityPanel();
    }

    void OnDestroy()
    {
        // Stops any running image downloads when the object is destroyed.
        beginLoad = false;
        StopAllCoroutines();
    }

    /// <summary>
    /// Pairs a filter button with its label value; the click handlers find a node by list index and
    /// copy value into the stored filter.
    /// </summary>
    private class MaterialButtonNode
    {
        public GameObject item;
        public string value;
    }

    public class StyleButtonNode
    {
        public GameObject item;
        public Text text;
        public string value;
    }

    public class ExtraButtonNode
    {
        public GameObject item;
        public Text text;
        public string value;
        /// <summary>
        /// The entry's ConfID, copied into ExtraValue.ExtraConfID when the button is chosen.
        /// </summary>
        public int id;
    }
}
