/*
 * Runs a Unity panel for swapping the materials on the sub-parts of the currently chosen product
 * model. Open fills a pooled left-hand list with one entry per sub-material and selects the first
 * entry. It then pages through an online material library by category, 16 items per request, with
 * scrolling to the bottom triggering the next page. Thumbnails are read from a per-platform local
 * cache, or queued and downloaded one at a time by a coroutine that also writes them to that
 * cache. Clicking a library item applies it to the selected entry through
 * ShareMethods.shareMethods.miniModelChangMaterial, and the rotation buttons, arrow buttons and
 * sliders then send encoded size, offset and angle strings through FineTurning; the status field
 * keeps scroll paging from overlapping an in-flight load.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Initialize wires every listener with AddListener, which adds handlers on each call, so it is
/// meant to run once before Open is used.
/// </summary>
public class MiniModelMaterialPanel : MonoBehaviour
{
    public Button closeBtn;
    public Button sureBtn;
    public DragRotationProduct dragRotation;

    public Button categroyBtn;

    public Button upBtn;

    public Button downBtn;

    public Button leftBtn;

    public Button rightBtn;
    /// <summary>
    /// The tooltip on each rotation button matches the angle its listener passes to both
    /// RotationHandle and SetDragRotationEluer.
    /// </summary>
    [Tooltip("-90")] public Button minusNinetyBtn;
    [Tooltip("0")] public Button zeroBtn;
    [Tooltip("180")] public Button hEightdegressBtn;
    [Tooltip("90")] public Button nineDegressBtn;

    public InputField lengthInput;
    public InputField widthInput;
    public Slider lengthSlider;
    public Slider widthSllider;
    public Toggle lockToggle;



    #region 右侧栏

    /// <summary>
    /// Full-size reference values returned by RetrunMaterialWidthAndHeight; the sliders hold a
    /// fraction of these, e.g. a width slider at 0.3 with defaultWidth 1000 means a width of 300.
    /// </summary>
    private int defaultLength;
    private int defaultWidth;

    /// <summary>
    /// Current size of the selected material, written into widthInput and lengthInput by
    /// CaculateTextureWidthAndHeight.
    /// </summary>
    private int width;
    private int height;

    public Button resetBtn;

    #endregion

    #region 左侧材质列表

    //读取默认的材质球列表
    public Transform matTransParent;
    public GameObject matPrefab;
    List<MiniNode> miniNode;



    #endregion

    #region 右侧材质列表

    public GameObject categoryBtnPrefab;

    public Transform categoryParent;

    List<CategoryBtnNode> categoryNode;

    public GameObject mMaterailsLibrary;
    public GameObject mCategoryLibrary;

    #endregion


    //从webapi返回来获取的参数
    private bool isLock;
    /// <summary>
    /// Null unless ProductData finds the product; it is sent with every category request.
    /// </summary>
    public long? productID;

    public int CompanyID;

    private bool CanSell;

    public Text TopText;

    /// <summary>
    /// Resets the product fields first, so a failed lookup leaves productID null, CompanyID 0 and
    /// CanSell false rather than values from the previously opened product.
    /// </summary>
    public void ProductData()
    {
        Dictionary<int, Products> products;
        Products p = null;
        this.productID = null;
        this.CompanyID = 0;
        this.CanSell = false;
        RoomProductDto dto = ShareMethods.GetProductDataByGUID(CHouse3D.cHouse3D.currentChooseProduct.name);
        if (dto != null)
        {
            CSencesController.Instance.GetProductInfoByProducts(dto.productID, out products);
            if (products.Count > 0)
            {
                // The dictionary is keyed by the integer form of the DTO's product ID, and the
                // product's own ID string is parsed again as a long.
                p = products[int.Parse(dto.productID)];
                this.productID = long.Parse(p.ID);
                this.CompanyID = p.ProductCompanyID;
                this.CanSell = p.CanSell;
            }
        }
    }

    /// <summary>
    /// Parses the stored login JSON again on every access and returns null when nothing is stored,
    /// so callers should read it into a local instead of calling it repeatedly.
    /// </summary>
    public MutilDeviceLoginReponseResultData D3UserData
    {
        get
        {
            string str = ZFTools.GetLoginD3UserDataJsonStr();
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            else
            {
                return JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(str);
            }

        }
    }

    /// <summary>
    /// True only when a user is logged in, that user's CompanyID equals the product's CompanyID,
    /// and the product can be sold; Open uses it to choose the header text.
    /// </summary>
    public bool LoadProductOrMaterails
    {
        get
        {
            bool isLoadingLikeProduct = false;
            if (D3UserData==null) return isLoadingLikeProduct;
            if (D3UserData.CompanyID == CompanyID && CanSell)
            {
                isLoadingLikeProduct = true;
            }
            return isLoadingLikeProduct;
        }
    }




    #region materailTypeBtn 类型btn

    UnityEngine.UI.Image categoryImage;
    /// <summary>
    /// Looks the component up on the first get and caches it in the backing field; the same pattern
    /// is used for CategroyTxt and CategorySelectImage.
    /// </summary>
    public UnityEngine.UI.Image CategroyImage
    {
        get
        {
            if (categoryImage == null)
            {
                categoryImage = categroyBtn.GetComponent<UnityEngine.UI.Image>();
            }
            return categoryImage;
        }
    }
    Text categoryTxt;
    public UnityEngine.UI.Text CategroyTxt
    {
        get
        {
            if (categoryTxt == null)
            {
                categoryTxt = categroyBtn.GetComponentInChildren<Text>();
            }
            return categoryTxt;
        }

    }
    UnityEngine.UI.Image categroySelectImage;

    public UnityEngine.UI.Image CategorySelectImage
    {
        get
        {
            if (categroySelectImage == null)
            {
                categroySelectImage = categroyBtn.transform.Find("Image").GetComponent<Image>();
            }
            return categroySelectImage;
        }
    }

    private bool categoryBtnState;
    /// <summary>
    /// Setting true fetches the categories again and swaps the material library view for the
    /// category view; setting false swaps them back without fetching.
    /// </summary>
    public bool CategroyBtnState
    {
        get
        {
            return categoryBtnState;
        }
        set
        {
            if (value)
            {
                GetCategory();
            }
            mMaterailsLibrary.SetActive(!value);
            mCategoryLibrary.SetActive(value);
            categoryBtnState = value;
        }
    }

    #endregion

    #region loadingMaterails 在线加载

    public GameObject materialPrefab;
    public Transform materialParent;
    public ScrollRect rect;
    public Button completeBtn;
    private bool isClear = false;

    /// <summary>
    /// categoryID is the category being paged; Index is the 1-based page number sent to the server.
    /// </summary>
    int categoryID = 0;
    int Index = 1;

    /// <summary>
    /// Remembers the category the user last picked so the next Open reloads it instead of falling
    /// back to the first category.
    /// </summary>
    public int tempCategoryID = -1;

    /// <summary>
    /// FIFO queue of thumbnail downloads; each entry carries the keys "url", "image" and "name",
    /// and the coroutine always consumes index 0.
    /// </summary>
    List<Dictionary<string, object>> waitLoading = new List<Dictionary<string, object>>();
    /// <summary>
    /// Every material item created for the current category, across all pages loaded so far;
    /// cleared when the category changes, on Open and on Close.
    /// </summary>
    List<MaterialsNode> items = new List<MaterialsNode>();
    /// <summary>
    /// Index into miniNode of the selected sub-material, parsed from the list item's name.
    /// </summary>
    private int leftMatIndex;

    /// <summary>
    /// Offset starts a new page only while this is None; it becomes BeginLoading on request,
    /// Loading or Finished during downloads, and returns to None when the queue empties or a
    /// request returns nothing or fails.
    /// </summary>
    LoadStatus status = LoadStatus.None;

    #endregion

    MiniModelMaterialData MiniModeMatData;
    MaterialLibraryData miniMaterialLibrayData;
    //切换大小方向的toggle
    public Toggle orderToggle;
    //旋转orToggle
    public Toggle rotationToggle;

    public Toggle materialToggle;

    public GameObject rightPanel;

    bool enterWidthSlider;
    bool enterLengthSlider;
    static UnityEngine.Events.UnityAction action;



    // Use this for initialization
    public void Initialize()
    {
        // Resets the pointer-entry flags so that slider values set from code do not push sizes to
        // the material before the user has touched a slider.
        enterLengthSlider = false;
        enterLengthSlider = false;
        // Pre-builds ten hidden left-list entries; CreateMat grows the pool later if a model has
        // more sub-materials.
        CreatePool(10); //左侧材质选择列表
        // The prefabs act only as templates and are hidden, so only their clones appear in the
        // lists.
        matPrefab.SetActive(false);

        categoryBtnPrefab.SetActive(false);

        materialPrefab.SetActive(false);

        CategorySelectImage.gameObject.SetActive(true);
        
        if (dragRotation != null)
        {
            dragRotation.RotationAngleHandle += RotationHandle;
        }
        // RotationHandle sends the angle to the material, and SetDragRotationEluer turns the drag
        // dial so it shows the same angle.
        minusNinetyBtn.onClick.AddListener(delegate()
        {
            RotationHandle(-90);
            SetDragRotationEluer(-90);
        });
        zeroBtn.onClick.AddListener(delegate()
        {
            SetDragRotationEluer(0);
            RotationHandle(0);
        });
        hEightdegressBtn.onClick.AddListener(delegate()
        {
            RotationHandle(180);
            SetDragRotationEluer(180);
        });
        nineDegressBtn.onClick.AddListener(delegate()
        {
            RotationHandle(90);
            SetDragRotationEluer(90);
        });



        // Fine-offset commands use prefix 1 with two fields; up and down change the second field
        // by ±0.5 and left and right change the third field.
        upBtn.onClick.AddListener(delegate ()
        {
            FineTurning("1_0.5_0");
        });

        downBtn.onClick.AddListener(delegate ()
        {
            FineTurning("1_-0.5_0");
        });

        leftBtn.onClick.AddListener(delegate ()
        {
            FineTurning("1_0_0.5");
        });

        rightBtn.onClick.AddListener(delegate ()
        {
            FineTurning("1_0_-0.5");
        });

        // The scroll position is normalized, so y reaching 0 means the list has hit the bottom and
        // Offset may request the next page.
        rect.onValueChanged.AddListener(Offset);

        lockToggle.onValueChanged.AddListener(delegate (bool n)
        {
            isLock = n;
        });

        // The slider value is a fraction of defaultLength; with the lock on, the width slider is
        // set to the same fraction. Unity does not re-fire a slider set to its current value, so
        // the two listeners do not loop.
        lengthSlider.onValueChanged.AddListener(delegate (float a)
        {
            float height = 0;
            height = lengthSlider.value * defaultLength;
            
            if (isLock == true)
            {
                widthSllider.value = lengthSlider.value;
            }

            // The size string is sent only after the pointer has entered this slider. F0 rounds
            // both sizes, e.g. width 0.5×800 and length 0.25×1200 give "0_400_300".
            if (enterLengthSlider)
            {
                string format = string.Format("0_{0:F0}_{1:F0}", widthSllider.value * defaultWidth, height);
                FineTurning(format);
            }
        });

        widthSllider.onValueChanged.AddListener(delegate (float a)
        {
            float width = 0;
            width = widthSllider.value*defaultWidth;
            
            if (isLock == true)
            {
                lengthSlider.value = widthSllider.value;
            }

            // Same rule as the length slider, with the width taken from this slider and the length
            // from the other one.
            if (enterWidthSlider)
            {
                string format = string.Format("0_{0:F0}_{1:F0}", width, lengthSlider.value * defaultLength);
                FineTurning(format);
            }
        });

        // These enter flags unlock resizing. CaculateTextureWidthAndHeight clears them again
        // before it sets slider values from code.
        EventTriggerListener.Get(widthSllider.gameObject).onEnter += EnterWidthSlider;
        EventTriggerListener.Get(widthSllider.gameObject).onExit += ExitWidthSlider;

        EventTriggerListener.Get(lengthSlider.gameObject).onEnter += EnterlengthSlider;
        EventTriggerListener.Get(lengthSlider.gameObject).onExit += ExitlengthSlider;

        sureBtn.onClick.AddListener(delegate ()
        {
        });

        materialToggle.onValueChanged.AddListener(delegate (bool n)
        {
            materialToggle.isOn = n;
        });

        // Switching this toggle on reloads the stored width, height and angle of the selected
        // material into the inputs and sliders.
        orderToggle.onValueChanged.AddListener(delegate (bool n)
        {
            if (n)
            {
                CaculateTextureWidthAndHeight();
            }
        });

        // Restores the dial to the stored texture angle only when the selected sub-material
        // already has a replacement material.
        rotationToggle.onValueChanged.AddListener(delegate (bool n)
        {
            if (n)
            {
                if (ShareMethods.shareMethods.miniModelChangMaterial.IsChanged(MiniModeMatData.materialName))
                {
                    SetDragRotationEluer((float)textureAngle);
                }
            }
        });

        completeBtn.onClick.AddListener(delegate ()
        {
            EndMiniMaterialsChange();
        });

        categroyBtn.onClick.AddListener(delegate ()
        {
            CategroyBtnState = !CategroyBtnState;
        });

        // Restores the model's default materials, then rebuilds the left list from the product,
        // which also reselects the first sub-material.
        resetBtn.onClick.AddListener(delegate ()
        {
            ShareMethods.shareMethods.miniModelChangMaterial.restoreDefault();
            List<MiniModelMaterialData> data = ShareMethods.shareMethods.miniModelChangMaterial.openMiniModelChangeMat(CHouse3D.cHouse3D.currentChooseProduct);
            CreateMat(data);
        });

        // With unsaved changes, the user is asked first and CallBack finishes the close; otherwise
        // the complete button's handler runs directly.
        closeBtn.onClick.AddListener(delegate ()
        {
            if (ShareMethods.shareMethods.miniModelChangMaterial.getMiniModelIsModified())
            {
                GlobalAlterPanel.Instance.Open("是否保存修改", "取消", "确定", string.Empty, CallBack);
            }
            else
            {
                completeBtn.onClick.Invoke();

            }

        });

    }


    void EnterWidthSlider(GameObject g0)
    {
        enterWidthSlider = true;
    }

    void ExitWidthSlider(GameObject g0)
    {
    }


    void EnterlengthSlider(GameObject g0)
    {
        enterLengthSlider = true;
    }

    void ExitlengthSlider(GameObject g0)
    {
    }



    /// <summary>
    /// Passes the dialog choice to closeMiniModelChangeMat before running the same completion path
    /// as the complete button.
    /// </summary>
    void CallBack(bool state)
    {
        ShareMethods.shareMethods.miniModelChangMaterial.closeMiniModelChangeMat(state);
        completeBtn.onClick.Invoke();
    }


    /// <summary>
    /// Index is incremented before the request, e.g. after page 1 has loaded, reaching the bottom
    /// requests page 2. Because status must be None, a second bottom hit while a load is still
    /// running is ignored.
    /// </summary>
    private void Offset(Vector2 offset)
    {
        if (offset.y <= 0 && status == LoadStatus.None)  //滑动到最低端 向下刷新
        {
            Index++;
            status = LoadStatus.Waiting;
            isClear = false;
            LoadMaterails();
        }
    }

    /// <summary>
    /// When offline, only iPad uses the locally stored categories; other devices get a network
    /// toast. Either way the method returns without making a request.
    /// </summary>
    private void GetCategory()
    {
        if (!ZFTools.IsConnectInternet())
        {
            if (ShareMethods.curDeviceType == MyDeviceType.iPad)
            {
                List<MaterialCategoriesData> data = CSencesController.Instance.getMaterialCategoriesData();
                if (data != null && data.Count > 0)
                {
                    CreateCaterogyBtnList(data);
                }
                else
                {
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("数据不存在", 0);
                }
            }
            else
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请检查网络", 0);
            }

            return;
        }

        // The category list is requested for the current productID, which may be null when the
        // product was not found.
        PCController.pcController.personGetMaterialCategories(productID, MaterialCategorysCallBack);
    }


    private void MaterialCategorysCallBack(bool state, MaterialCategoryReponseResultData data)
    {


        // On success, the returned categories fill the category button list; otherwise the
        // server's error message is shown.
        if (state && data.IsOperationSuccess)
        {
            CreateCaterogyBtnList(data.Result);
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
        }
    }

    /// <summary>
    /// Same offline and online branching as GetCategory, except that the first category becomes the
    /// current one and its first page is loaded instead of building buttons.
    /// </summary>
    private void FirstOpenMiniPanel()
    {
        if (!ZFTools.IsConnectInternet())
        {
            if (ShareMethods.curDeviceType == MyDeviceType.iPad)
            {
                List<MaterialCategoriesData> data = CSencesController.Instance.getMaterialCategoriesData();
                if (data != null && data.Count > 0)
                {
                    categoryID = data[0].ID;
                    CategroyTxt.text = data[0].Name;
                    LoadMaterails();
                }
                else
                {
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("数据不存在", 0);
                }
            }
            else
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请检查网络", 0);
            }

            return;
        }
        PCController.pcController.personGetMaterialCategories(productID, CategroysCallBack);
    }

    private void CategroysCallBack(bool state, MaterialCategoryReponseResultData data)
    {
        if (state && data.IsOperationSuccess)
        {
            // An empty successful result loads nothing and shows no toast.
            if (data.Result.Count > 0)
            {
                categoryID = data.Result[0].ID;
                CategroyTxt.text = data.Result[0].Name;
                LoadMaterails();
            }
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
        }
    }

    /// <summary>
    /// 生成材质的分类，
    /// </summary>
    /// <param name="data"></param>
    private void CreateCaterogyBtnList(List<MaterialCategoriesData> data)
    {
        // Stores categories only when they came from the network, so the offline iPad branch can
        // read them back through getMaterialCategoriesData.
        if (ZFTools.IsConnectInternet())
        {
            CSencesController.Instance.insertMaterialCategoriesData(data);
        }
        // Only the first data.Count pooled buttons are reactivated; their names are set to their
        // index, which ClcikCategroyBtn parses to find the matching node.
        if (CreateCategroyBtnPool(data.Count))
        {
            for (int i = 0; i < data.Count; i++)
            {
                categoryNode[i].item.SetActive(true);
                categoryNode[i].item.name = i.ToString();
                categoryNode[i].categoryId = data[i].ID;
                categoryNode[i].titleText.text = data[i].Name;
            }

        }
    }




    #region loadMaterailsAndCreate  搜索到类别材质并创建



    /// <summary>
    /// Drops the response if the panel has been destroyed or hidden, or if mini-model material
    /// editing is no longer active on EditSculptureFurredCeiling.
    /// </summary>
    private void MaterialsCallBack(bool state, MaterialsReponseResultData data)
    {
        if (this == null || this.gameObject == null || !this.gameObject.activeSelf)
        {
            return;
        }
        if (data!= null  && EditSculptureFurredCeiling.Instance != null && EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
        {

            if (state && data.IsOperationSuccess)
            {
                if (data.Result.Materials != null && data.Result.Materials.Count > 0)
                {
                    CreateMaterials(data.Result.Materials);
                }
                else
                {
                    // An empty page ends paging for now; status goes back to None so a later
                    // scroll can try again.
                    status = LoadStatus.None;
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("暂无更多材质", 0);
                }
            }
            else
            {
                status = LoadStatus.None;
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
            }
        }

    }

    /// <summary>
    /// Requests page Index of categoryID with a page size of 16; the result arrives in
    /// MaterialsCallBack.
    /// </summary>
    private void LoadMaterails()
    {
        status = LoadStatus.BeginLoading;
        PCController.pcController.personGetMaterials(categoryID, Index, 16, 0, string.Empty, MaterialsCallBack);
    }

    /// <summary>
    /// Items are appended to items, not replacing them, so each new page extends the list already
    /// shown. Objects are created only while the device is online.
    /// </summary>
    private void CreateMaterials(List<MaterialLibraryData> jsonData)
    {
        if (jsonData.Count <= 0)
        {
            return;
        }
        //获取本地的缩略图

        if (ZFTools.IsConnectInternet())
        {
            for (int i = 0; i < jsonData.Count; i++)
            {
                GameObject go = Instantiate(materialPrefab, materialParent);
                // The material ID becomes the object name; GetSolutionData matches on it, and it
                // is also the folder in the thumbnail cache path.
                go.name = jsonData[i].ID.ToString();
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                MaterialsNode tempNode = new MaterialsNode();
                tempNode.item = go;
                tempNode.libraryData = jsonData[i];
                tempNode.image = go.transform.Find("contentImage").GetComponent<Image>();
                tempNode.imageCover = go.transform.Find("CoverImage").GetComponent<UnityEngine.UI.Image>();
                tempNode.imageCover.gameObject.SetActive(false);
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic["url"] = tempNode.libraryData.DisplayImageUrl;
                dic["image"] = tempNode.image;
                dic["name"] = tempNode.item.name;


                //- 1. 判断本地有没有这个图片（通过某种方式）
                //- - 2. 有的话加载出来
                //- - 3. 没有的话下载
                bool isExist = false;
                //获得本地文件
                string fileName = Path.GetFileName(jsonData[i].DisplayImageUrl);
                string writePath = materialsPath(go.name, fileName);

                // A thumbnail already on disk is shown at once; otherwise its entry joins
                // waitLoading for the download coroutine.
                if (DisplaySprite(writePath) != null)
                {
                    go.transform.Find("contentImage").GetComponent<Image>().sprite = DisplaySprite(writePath);
                    isExist = true;
                }

                if (isExist == false)
                {
                    waitLoading.Add(dic);
                }

                // The lambda captures this iteration's go, so each item reports itself when
                // clicked.
                go.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ClickMaterialBg(go);
                });
                if (go.GetComponentInChildren<Text>() != null)
                {
                    go.GetComponentInChildren<Text>().text = jsonData[i].Name;
                }

                items.Add(tempNode);
            }
        }


        if (ZFTools.IsConnectInternet())
        {
            // Started by name so that Close can stop it with StopCoroutine using the same string.
            StartCoroutine("MiniModelMaterialPanelLoadImage");
        }
    }

    /// <summary>
    /// Downloads one thumbnail at a time in queue order. The destroyed or disabled check runs only
    /// once, before the loop starts.
    /// </summary>
    IEnumerator MiniModelMaterialPanelLoadImage()
    {
        if (this == null || this.gameObject == null || !this.enabled)
        {
            yield break;
        }
        while (waitLoading.Count > 0)
        {
            status = LoadStatus.Loading;
            Dictionary<string, object> dic = waitLoading[0];
            string url = dic["url"].ToString();
            UnityEngine.UI.Image image = dic["image"] as Image;
            string name = dic["name"].ToString();
            WWW www = new WWW(url); //加载图片地址
            yield return www; //等待加载
            if (www.isDone && string.IsNullOrEmpty(www.error) && image != null)
            {
                string fileName = Path.GetFileName(url);
                string writePath = materialsPath(name, fileName);
                // The downloaded bytes are saved under the same path CreateMaterials checks, so
                // the next load of this material uses the disk copy.
                ShareMethods.CreateAssetsFile(writePath, www.bytes, www.bytes.Length);

                Texture2D tmptd = www.texture;
                Sprite m_Sprite = Sprite.Create(tmptd,
                    new Rect(0, 0, tmptd.width, tmptd.height), new Vector2(0.5f, 0.5f));
                image.sprite = m_Sprite; //加载图片到image
            }
            // The entry is removed after each attempt, so an error or a destroyed Image does not
            // keep it first and block the entries behind it.
            if (waitLoading.Count > 0)
            {
                waitLoading.RemoveAt(0);
            }

            // Frees textures that are no longer referenced after each download, since every
            // thumbnail creates a new texture and sprite.
            Resources.UnloadUnusedAssets();
            status = LoadStatus.Finished;
        }

        // When the queue is empty, status returns to None, which allows scroll paging again.
        if (waitLoading.Count == 0)
        {
            status = LoadStatus.None;
        }
    }

    private string materialsPath(string idStr, string fileName)
    {
        string writePath = null;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            writePath = Application.dataPath.Replace("Assets", "AssetBundles") + "/Materials" + "/" + idStr + "/" +
                        fileName;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            writePath = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\Materials\\" +
                        idStr + "\\" + fileName;
            // On the Windows editor, every separator is converted to a backslash, including those
            // that came from Application.dataPath.
            writePath = writePath.Replace("/", "\\");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            writePath = Application.persistentDataPath + "/APP/Others/Materials/" + idStr + "/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            writePath = CSencesController.strAndroidPath + "Others" + "/Materials" + "/" + idStr + "/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer ||
                 Application.platform == RuntimePlatform.OSXPlayer)
        {
            writePath = Application.persistentDataPath + "/App/Others/Materials/" + idStr + "/" + fileName;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("materialsPath 22 path=" + writePath);
        return writePath;
    }

    /// <summary>
    /// Highlights only the clicked item's cover, applies its library data to the selected
    /// sub-material, copies its thumbnail into the left entry with a white tint so the texture
    /// shows uncoloured, then reloads the size controls.
    /// </summary>
    private void ClickMaterialBg(GameObject go)
    {
        MaterialsNode node = GetSolutionData(go.name);
        foreach (MaterialsNode materialNode in items)
        {
            if (materialNode.item.name.Equals(go.name))
            {
                materialNode.imageCover.gameObject.SetActive(true);
            }
            else
            {
                materialNode.imageCover.gameObject.SetActive(false);

            }
        }
        // Kept so that later FineTurning calls send adjustments together with the library material
        // that was applied.
        miniMaterialLibrayData = node.libraryData;
        ShareMethods.shareMethods.miniModelChangMaterial.changeMiniModelMaterial(miniMaterialLibrayData, MiniModeMatData);
        miniNode[leftMatIndex].image.texture = go.transform.Find("contentImage").GetComponent<Image>().mainTexture;
        miniNode[leftMatIndex].Imagecolor = Color.white;
        CaculateTextureWidthAndHeight();

    }

    /// <summary>
    /// Linear search by object name (the material ID); returns null when nothing matches or items
    /// is empty.
    /// </summary>
    private MaterialsNode GetSolutionData(string id)
    {
        MaterialsNode node = null;
        if (items.Count > 0)
        {
            foreach (MaterialsNode tempNode in items)
            {
                if (tempNode.item.name.Equals(id))
                {
                    node = tempNode;
                    break;
                }
            }

        }

        return node;
    }

    #endregion

    /// <summary>
    /// The button's name is its index in categoryNode. Paging restarts at page 1, and the choice is
    /// remembered in tempCategoryID for the next Open.
    /// </summary>
    private void ClcikCategroyBtn(GameObject go)
    {
        int index = int.Parse(go.name);
        isClear = true; //当选择的时候 标识一下 这样不会滑动 可以新增刷新总量
        Index = 1;
        categoryID = categoryNode[index].categoryId;
        tempCategoryID = categoryID;
        CategroyTxt.text = categoryNode[index].titleText.text;
        // Toggling the state here closes the category view and shows the material library again.
        CategroyBtnState = !CategroyBtnState;
        // Stops the running thumbnail downloads before their queue and target images are
        // discarded.
        StopAllCoroutines();
        if (items.Count > 0)
        {
            items.Clear();
        }
        DestroyExistPrefab();
        if (waitLoading.Count > 0)
        {
            waitLoading.Clear(); //停止图片下载
        }
        LoadMaterails();


    }

    /// <summary>
    /// Rotates only the dial's RectTransform about Z; the material itself is changed separately
    /// through RotationHandle.
    /// </summary>
    void SetDragRotationEluer(float angle)
    {
        dragRotation.gameObject.transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, angle);
    }

    /// <summary>
    /// Also subscribed to the dial's RotationAngleHandle. Angle commands use prefix 2, e.g. 90
    /// becomes "2_90".
    /// </summary>
    void RotationHandle(float angle)
    {
        string str = string.Format("2_{0}", angle);
        FineTurning(str);
    }
    //微调
    void FineTurning(string dir)
    {
        // A size, offset or angle command is applied only after the selected sub-material has a
        // replacement material; otherwise the user gets a toast instead.
        if (ShareMethods.shareMethods.miniModelChangMaterial.IsChanged(MiniModeMatData.materialName))
        {
            ShareMethods.shareMethods.miniModelChangMaterial.SetMatSizeAndAngleByMatName(MiniModeMatData.materialName,
                dir, miniMaterialLibrayData);
            
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先替换材质，在进行操作", 0);
        }
    }

    public void Open(List<MiniModelMaterialData> data)
    {
        // ProductData must run first, because LoadProductOrMaterails compares against the
        // CompanyID and CanSell values it sets.
        ProductData();
        if (LoadProductOrMaterails)
            TopText.text = "工厂材质";
        else
            TopText.text = "材质列表";
        this.gameObject.SetActive(true);
        // Invoking the event runs the listener registered in Initialize, which sets the toggle on.
        materialToggle.onValueChanged.Invoke(true);
        matTransParent.localPosition = Vector3.one;
        CreateMat(data);
        // Clears library state left from the previous session before page 1 is loaded again.
        if (waitLoading.Count > 0)
        {
            waitLoading.Clear(); //停止图片下载
        }
        if (items.Count > 0)
        {
            items.Clear();
        }
        DestroyExistPrefab();
        Index = 1;
        // A category the user picked earlier takes priority; otherwise FirstOpenMiniPanel chooses
        // the first category from the server or from the local store.
        if (tempCategoryID > 0)
        {
            categoryID = tempCategoryID;
            LoadMaterails();
        }
        else
        {
            FirstOpenMiniPanel();
        }
    }

    /// <summary>
    /// Does nothing for null or empty data. Otherwise each entry gets its index as its name, its
    /// texture and colour, and a 1-based label, and the first entry is then selected.
    /// </summary>
    private void CreateMat(List<MiniModelMaterialData> data)
    {
        if (data != null && data.Count > 0)
        {
            //创建左侧列表
            if (CreatePool(data.Count))
            {
                for (int i = 0; i < data.Count; i++)
                {
                    miniNode[i].item.SetActive(true);
                    miniNode[i].item.name = i.ToString();
                    string title = (i + 1).ToString();
                    miniNode[i].image.texture = data[i].DiffuseTexture;
                    miniNode[i].Imagecolor = data[i].RGBColor;
                    miniNode[i].MiniData = data[i];
                    miniNode[i].nameTitle.text = string.Format("部位{0}", title);
                }
            }
            //默认选中第一个材质球
            MatClick(miniNode[0].item);
        }
    }

    /// <summary>
    /// Selects the left entry whose sub-material name matches matName; with no match, entry 0 is
    /// selected.
    /// </summary>
    public void clickModelSelectMaterial(string matName)
    {
        int tempInt = 0;
        for (int i = 0; i < miniNode.Count; i++)
        {
            if (miniNode[i] != null && miniNode[i].MiniData != null && miniNode[i].MiniData.materialName == matName)
            {
                tempInt = i;
                break;
            }
        }
        MatClick(miniNode[tempInt].item);
    }

    /// <summary>
    /// Background colour of the selected left entry.
    /// </summary>
    static Color textGreenColor = new Color(0.36078432f, 0.6392157f, 0.30588236f); //#5CA34E

    /// <summary>
    /// Shows the right panel if hidden and highlights only the clicked entry. It then makes that
    /// entry's data the target of later material changes and reports the selection to
    /// miniModelChangMaterial.
    /// </summary>
    private void MatClick(GameObject go)
    {
        if (!rightPanel.activeSelf)
        {
            rightPanel.SetActive(true);
        }
        leftMatIndex = int.Parse(go.name);

        for (int i = 0; i < miniNode.Count; i++)
        {
            if (i == leftMatIndex)
                miniNode[i].State = true;
            else
                miniNode[i].State = false;
        }
        MiniModeMatData = miniNode[leftMatIndex].MiniData;
        ShareMethods.shareMethods.miniModelChangMaterial.selectMiniModelSubMaterial(miniNode[leftMatIndex].MiniData);
    }

    /// <summary>
    /// Stays -1 until CaculateTextureWidthAndHeight reads the stored angle.
    /// </summary>
    private double textureAngle = -1;

    /// <summary>
    /// Reads the stored size and angle of the selected material into the inputs and sliders.
    /// </summary>
    private void CaculateTextureWidthAndHeight()
    {
        ShareMethods.shareMethods.miniModelChangMaterial.RetrunMaterialWidthAndHeight(MiniModeMatData.materialName,
            out width, out height, out textureAngle, out defaultWidth, out defaultLength);
        widthInput.text = width.ToString();
        lengthInput.text = height.ToString();

        // The flags are cleared before the slider values are set, so these assignments do not send
        // size commands back to the material.
        enterLengthSlider = false;
        enterWidthSlider = false;
        
        // A zero size or reference size falls back to 0.3; otherwise the slider takes the ratio,
        // e.g. width 250 with defaultWidth 1000 gives 0.25.
        if (width == 0 || defaultWidth == 0)
        {
            widthSllider.value = 0.3f;
        }
        else
        {
            widthSllider.value = width*1.0f/(defaultWidth*1.0f);
        }

        if (height == 0 || defaultLength == 0)
        {
            lengthSlider.value = 0.3f;
        }
        else
        {
            lengthSlider.value = height*1.0f/(defaultLength*1.0f);
        }
    }

    #region 创建对象池

    /// <summary>
    /// Grows the pool to at least count and never shrinks it, e.g. 10 entries and count 14 create 4
    /// more. All entries are then hidden and deselected for the caller to reactivate. Returns false
    /// only when matPrefab is null.
    /// </summary>
    bool CreatePool(int count)
    {
        if (matPrefab == null)
        {
            return false;
        }
        if (miniNode == null)
        {
            miniNode = new List<MiniNode>();
        }
        for (int i = miniNode.Count; i < count; i++)
        {
            GameObject item = Instantiate(matPrefab);
            item.transform.SetParent(matTransParent, true);
            item.transform.localScale = Vector3.one;
            MiniNode node = new MiniNode();
            node.item = item;
            node.bgImage = item.GetComponent<Image>();
            node.nameTitle = item.GetComponentInChildren<Text>();
            node.image = item.transform.Find("ContentImagebG").GetComponentInChildren<RawImage>();
            // The click lambda captures this entry's item; MatClick reads the index back from its
            // name.
            item.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                MatClick(item);
            });
            miniNode.Add(node);
        }
        for (int i = 0; i < miniNode.Count; i++)
        {
            miniNode[i].item.SetActive(false);
            miniNode[i].State = false;
        }
        return true;
    }


    /// <summary>
    /// Same grow-only pool as CreatePool, for category buttons. The title comes from a Text on the
    /// button's root object.
    /// </summary>
    bool CreateCategroyBtnPool(int count)
    {
        if (categoryBtnPrefab == null)
        {
            return false;
        }
        if (categoryNode == null)
        {
            categoryNode = new List<CategoryBtnNode>();
        }
        for (int i = categoryNode.Count; i < count; i++)
        {
            GameObject item = Instantiate(categoryBtnPrefab);
            item.transform.SetParent(categoryParent, true);
            item.transform.localScale = Vector3.one;
            item.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ClcikCategroyBtn(item);
            });
            CategoryBtnNode node = new CategoryBtnNode();
            node.item = item;
            node.titleText = item.GetComponent<Text>();
            categoryNode.Add(node);
        }
        for (int i = 0; i < categoryNode.Count; i++)
        {
            categoryNode[i].item.SetActive(false);
        }
        return true;
    }

    #endregion

    /// <summary>
    /// Re-enables pinch gestures on the 3D camera and stops the thumbnail coroutine before hiding
    /// the panel and discarding the library items.
    /// </summary>
    public void Close()
    {
        ShareMethods.shareMethods.IsScrollProduct = false;
        GlobalObject.camera3D.GetComponent<PinchRecognizer>().enabled = true;
        StopCoroutine("MiniModelMaterialPanelLoadImage");
        this.gameObject.SetActive(false);
        if (items.Count > 0)
        {
            items.Clear();
        }
        if (waitLoading.Count > 0)
        {
            waitLoading.Clear();
        }
        DestroyExistPrefab();
    }

    /// <summary>
    /// Destroys every child of materialParent except the first, going from the last index down so
    /// that immediate destruction does not shift the indices still to visit.
    /// </summary>
    private void DestroyExistPrefab()
    {
        if (materialParent.childCount > 1)
        {
            for (int i = materialParent.childCount - 1; i >= 1; i--)
            {
                DestroyImmediate(materialParent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Saves the edit, resets the model's light state and notifies the UI before closing the panel.
    /// </summary>
    private void EndMiniMaterialsChange()
    {
        EditSculptureFurredCeiling.Instance.saveCurClickEdit();
        ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();
        CUserInterface.fnMiniModelMaterialComplete();
        Close();
    }


    /// <summary>
    /// Hides the right panel and clears every left entry's highlight, including hidden pooled
    /// entries.
    /// </summary>
    public void unSelect()
    {
        materialToggle.onValueChanged.Invoke(true);
        rightPanel.SetActive(false);
        ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();
        foreach (MiniNode tempMini in miniNode)
        {
            tempMini.State = false;
        }
    }

    #region 显示本地图片

    /// <summary>
    /// Returns null when no file exists at the path; otherwise it wraps the texture in a sprite
    /// centred on its midpoint.
    /// </summary>
    private Sprite DisplaySprite(string url)
    {
        Sprite sprite = null;
        Texture2D t2D = ReadTexture(url);
        if (t2D != null)
        {
            sprite = Sprite.Create(t2D, new Rect(0, 0, t2D.width, t2D.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            return null;
        }

        return sprite;
    }

    /// <summary>
    /// Reads the whole file into memory. The 2×2 texture is only a starting size, because LoadImage
    /// replaces its size and pixels with those of the decoded image.
    /// </summary>
    private Texture2D ReadTexture(string url)
    {
        if (File.Exists(url) == false) //存储文件夹为空文件视为不存在
        {
            return null;
        }
        FileStream fs = new FileStream(url, System.IO.FileMode.Open);
        fs.Seek(0, System.IO.SeekOrigin.Begin);
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, bytes.Length);
        fs.Close();
        fs.Dispose();
        fs = null;
        Texture2D tex = new Texture2D(2, 2);
        bool conversion = tex.LoadImage(bytes);
        tex.Apply();
        return tex;
    }

    #endregion

    #region nodeDefine 数据结构定义
    /// <summary>
    /// Pooled left-list entry. Its colour properties are write-only setters that forward to the
    /// wrapped UI components.
    /// </summary>
    class MiniNode
    {
        public GameObject item;
        public Text nameTitle;
        public RawImage image;
        public MiniModelMaterialData MiniData;
        public Image bgImage;
        bool state = false;
        public Color BgColor
        {
            set
            {
                bgImage.color = value;
            }
        }

        public Color Imagecolor
        {
            set
            {
                image.color = value;
            }
        }

        public Color titleColor
        {
            set
            {
                nameTitle.color = value;
            }
        }

        /// <summary>
        /// Write-only: selected gives a green background with white title text, deselected gives a
        /// white background with black title text.
        /// </summary>
        public bool State
        {
            set
            {
                if (value)
                {
                    BgColor = textGreenColor;
                    titleColor = Color.white;

                }
                else
                {
                    BgColor = Color.white;
                    titleColor = Color.black;
                }
            }
        }

    }

    /// <summary>
    /// Pooled category button; categoryId is the value ClcikCategroyBtn loads when this button is
    /// clicked.
    /// </summary>
    class CategoryBtnNode
    {
        public GameObject item;
        public int categoryId;
        public Text titleText;
    }

    /// <summary>
    /// One library material item. imageCover is the selection highlight, and image receives the
    /// thumbnail from disk or from a download.
    /// </summary>
    class MaterialsNode
    {
        public GameObject item;
        public UnityEngine.UI.Image imageCover;
        public MaterialLibraryData libraryData;
        public Image image;
    }

    #endregion


}
