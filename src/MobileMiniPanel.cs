/*
 * Drives a Unity panel for swapping and tuning the materials on the currently chosen small
 * product. Instance loads the panel once and wires its sliders and buttons through Initalize. Open
 * reads the product's company data, fills the left list with one button per sub-material, and
 * opens the category grid. Picking a category pages in material buttons as the list is scrolled,
 * and their thumbnails download one by one into a disk cache. Picking a material applies it to the
 * selected sub-material. The size, offset and rotation sliders then send coded strings through
 * FineTurning, and the complete or quit buttons save and close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using LitJson;
using Newtonsoft.Json;
public class MobileMiniPanel : MonoBehaviour {

    /// <summary>
    /// Resource name handed to PanelManger.LoadPanel when Instance first builds the panel.
    /// </summary>
    private const string Path = "MobileMiniPanel";
    /// <summary>
    /// miniProduct 公司id
    /// </summary>
    public int CompanyID = 0;
    /// <summary>
    /// miniProductID
    /// </summary>
    public long? productID = null;
    /// <summary>
    /// 小产品按钮可选
    /// </summary>
    private bool CanSell = false;
    /// <summary>
    /// listTitleText
    /// </summary>
    public Text listTitleText;

    /// <summary>
    /// Set only by Instance, so Initalize runs once and its listeners are not added twice.
    /// </summary>
    private static MobileMiniPanel instance;
    public Button categroyBtn;
    public RawImage showCategroy;
    public Button showCategroyBtn;
    public Button completeBtn;
    public Button resetBtn;
    public Button quitBtn;
    public GameObject categroyGame;
    public GameObject MaterialGame;
    public RawImage showCategroyImage;
    public GameObject line;
    public Slider lengthSlider;
    public Slider widthSllider;
    public Slider HorizonSlider;
    public Slider VerticelSlider;
    public Slider RotateSlider;
    public Toggle lockToggle;
    public Text lengthText;
    public Text widthText;
    public Text horizonText;
    public Text VerticeText;
    public Text RotationText;
    public GameObject MatTIp;

    /// <summary>
    /// 物体默认高度
    /// </summary>
    private int defaultLength;
    /// <summary>
    /// 默认宽度
    /// </summary>
    private int defaultWidth;
    /// <summary>
    /// 当前宽度
    /// </summary>
    private int width;
    /// <summary>
    /// 当前高度
    /// </summary>
    private int height;
    public Transform matTransParent;
    public GameObject matPrefab;
    private List<MiniNode> miniNode;

    public GameObject categoryBtnPrefab;
    public Transform categoryParent;
    private List<CategoryBtnNode> categoryNode;

    public GameObject sizePanel;
    public GameObject trimPanel;
    public GameObject rotatePanel;
    public GameObject materialPanel;
    public GameObject leftPanel;
    public GameObject categoryPanel;
    public GameObject materialListPanel;

    private RawImage categoryImage;
    private Text categoryTxt;
    public ScrollRect rect;
    private bool isClear = false;
    /// <summary>
    /// Category whose materials are requested, set from the clicked category button.
    /// </summary>
    private int categoryID = 0;
    public int tempCategoryID = -1;

    /// <summary>
    /// Page number passed to personGetMaterials with a page size of 10. It restarts at 1 on a
    /// category change or refresh and grows by one each time Offset pages.
    /// </summary>
    private int Index = 1;

    /// <summary>
    /// 左侧当前选中材质index
    /// </summary>
    private int leftMatIndex = 0;

    /// <summary>
    /// Queue of thumbnails still to download. Each entry holds an "url", the target "image" and the
    /// "name" (material ID) used for the cache path.
    /// </summary>
    private List<Dictionary<string, object>> waitLoading = new List<Dictionary<string, object>>();
    /// <summary>
    /// Material buttons now listed, matched by their GameObject name, which is the material ID.
    /// </summary>
    private List<MaterialsNode> items = new List<MaterialsNode>();
    /// <summary>
    /// Gates paging: Offset only requests a page while this is None. It returns to None once the
    /// thumbnail queue empties, a page comes back empty, or a request fails.
    /// </summary>
    private LoadStatus status = LoadStatus.None;
    /// <summary>
    /// Texture rotation in degrees, overwritten whenever RetrunMaterialWidthAndHeight is read.
    /// </summary>
    private double textureAngle = -1;

    /// <summary>
    /// 小产品修改材质
    /// </summary>
    private MiniModelMaterialData MiniModeMatData;
    /// <summary>
    /// 小产品材质库
    /// </summary>
    private MaterialLibraryData miniMaterialLibrayData;

    /// <summary>
    /// Size changes are only sent after the pointer has entered a slider.
    /// CaculateTextureWidthAndHeight clears both flags, so its own slider assignments do not resize
    /// the material. The exit handlers do nothing, so a flag stays set until that method runs
    /// again.
    /// </summary>
    private bool enterWidthSlider = false;
    private bool enterLengthSlider = false;
    /// <summary>
    /// Categories are fetched once per Open. The first time the category grid opens it requests
    /// them, and the success callback sets this.
    /// </summary>
    private bool isLoadCategory = false;
    private bool categoryBtnState = false;

    public GameObject materialPrefab;
    public Transform materialParent;
    public Transform UILocate;
    /// <summary>
    /// UV offset of the selected sub-material, returned by selectMiniModelSubMaterial in MatClick
    /// and used to place the trim sliders.
    /// </summary>
    private Vector2 _OffsetV2;

    public static MobileMiniPanel Instance
    {
        get
        {
            // The first access loads the panel and initialises it, so later callers get the same
            // component without new listeners.
            if (instance == null)
            {
                var go = PanelManger.LoadPanel(Path);
                instance = go.GetComponent<MobileMiniPanel>();

                instance.Initalize();
            }
            return instance;
        }
    }

    /// <summary>
    /// 调用miniProductDataGUID 获取小产品 CompanyID
    /// </summary>
    public void ProductData()
    {
        string productId;
        // Fields are reset first, so a missing product or empty lookup leaves productID null,
        // CompanyID 0 and CanSell false.
        productID = null;
        CompanyID = 0;
        CanSell = false;
        // The product is found by the name of the currently chosen product GameObject.
        RoomProductDto dto = ShareMethods.GetProductDataByGUID(CHouse3D.cHouse3D.currentChooseProduct.name);
        if (dto != null)
        {
            productId = dto.productID;
            Dictionary<int, Products> products;
            CSencesController.Instance.GetProductInfoByProducts(productId, out products);
            // productId must parse as an int key that exists in products, or the lookup throws. An
            // empty result leaves productID null, CompanyID 0 and CanSell false.
            if (products.Count > 0)
            {
                Products product = products[int.Parse(productId)];
                productID = long.Parse(product.ID);
                CompanyID = product.ProductCompanyID;
                CanSell = product.CanSell;
            }
        }
    }

    /// <summary>
    /// 公司登陆信息
    /// </summary>
    public MutilDeviceLoginReponseResultData D3UserData
    {
        get
        {
            // Parses the stored login JSON on every read. An empty string gives null.
            string d3UserDataStr = ZFTools.GetLoginD3UserDataJsonStr();
            if (string.IsNullOrEmpty(d3UserDataStr))
            {
                return null;
            }
            return JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(d3UserDataStr);
        }
    }

    /// <summary>
    /// 判断是加载工厂产品还是 加载材质
    /// </summary>
    public bool LoadProductOrMaterails
    {
        get
        {
            // True only when a login exists, its CompanyID equals the product's and the product
            // can be sold. Open uses it to pick the list title.
            bool iscOMPANYid = false;
            if (D3UserData == null)
            {
                return iscOMPANYid;
            }
            if (D3UserData.CompanyID == CompanyID && CanSell)
            {
                iscOMPANYid = true;
            }
            return iscOMPANYid;

        }
    }
    public RawImage CategroyImage
    {
        get
        {
            if (categoryImage == null)
            {
                categoryImage = showCategroy.GetComponent<RawImage>();
            }
            return categoryImage;
        }
    }

    public Text CategroyTxt
    {
        get
        {
            if (categoryTxt == null)
            {
                categoryTxt = showCategroy.GetComponentInChildren<Text>();
            }

            return categoryTxt;
        }
    }

    /// <summary>
    /// Write-only. The reset button appears after a material is picked and hides again after a
    /// reset.
    /// </summary>
    private bool SetSelectState
    {
        set
        {
            resetBtn.gameObject.SetActive(value);
        }
    }

    private bool CategroyBtnState
    {
        get
        {
            return categoryBtnState;
        }
        set
        {
            // Opening the grid asks for categories if they are not loaded yet. The answer arrives
            // later through MaterialCategorysCallBack.
            if (value)
            {
                if (!isLoadCategory)
                {
                    GetCategory();
                }
            }
            categroyGame.SetActive(value);
            MaterialGame.SetActive(!value);
            // The current-category header and divider are hidden in both directions.
            // ClcikCategroyBtn shows them again after the grid closes.
            showCategroy.gameObject.SetActive(false);
            line.gameObject.SetActive(false);
            if (value)
            {
                // Opening the grid stops the thumbnail coroutine and empties the material list and
                // queue, so a later category starts from a blank list.
                StopAllCoroutines();
                items.Clear();
                waitLoading.Clear();
                DestroyExistPrefab();
            }
            categoryBtnState = value;
        }

    }

    private bool IsChangeMaterail
    {
        get
        {
            // Needs MiniModeMatData, which MatClick sets from the selected left-list entry.
            return ShareMethods.shareMethods.miniModelChangMaterial.IsChanged(MiniModeMatData.materialName);
        }
    }

    public void Initalize()
    {
        matPrefab.SetActive(false);
        // Pre-creates ten hidden sub-material buttons. CreatePool grows the pool later if a
        // product has more.
        CreatePool(10);
        categoryBtnPrefab.SetActive(false);
        // Scrolling the material list calls Offset, which pages in more materials.
        rect.onValueChanged.AddListener(Offset);
        lengthSlider.onValueChanged.AddListener(a =>
        {
            float height = 0;
            height = lengthSlider.value * defaultLength;
            // The percentage is the truncated ratio. For example, a value of 0.756 shows "75%".
            lengthText.text = ((int)(lengthSlider.value * 100) + "%" + "").ToString();

            if (lockToggle.isOn)
            {
                // With the lock on, the width slider follows. Its listener copies the value back,
                // but an unchanged Slider value raises no further event, so the pair does not
                // loop.
                widthSllider.value = lengthSlider.value;
            }

             
            if (enterLengthSlider)
            {
                // Size code "0_width_height", rounded to whole numbers. For example, width slider
                // 0.5 × 600 and length slider 0.8 × 1000 give "0_300_800".
                string dir = string.Format("0_{0:F0}_{1:F0}", widthSllider.value * defaultWidth, height);
                FineTurning(dir);
            }

        });

        widthSllider.onValueChanged.AddListener(a =>
        {
            float width = 0;
            width = widthSllider.value * defaultWidth;
            widthText.text = ((int)(widthSllider.value * 100) + "%" + "").ToString();
            if (lockToggle.isOn)
            {
                lengthSlider.value = widthSllider.value;
            }
             
            if (enterWidthSlider)
            {
                // Same code with the width taken from this slider. For example, 0.75 × 400 and a
                // length ratio of 1 × 500 give "0_300_500".
                string dir = string.Format("0_{0:F0}_{1:F0}", width, lengthSlider.value * defaultLength);
                FineTurning(dir);
            }
        });


        // Offset code "1_horizontal_vertical" with two decimals. For example, 0.25 and 0.5 give
        // "1_0.25_0.50". Unlike size, this is sent on every change, including assignments from
        // code.
        HorizonSlider.onValueChanged.AddListener(a =>
        {
            string H = Convert.ToDouble(HorizonSlider.value).ToString("f2");
            string V = Convert.ToDouble(VerticelSlider.value).ToString("f2");

            horizonText.text = ((int)(HorizonSlider.value * 100) + "%" + "").ToString();

            FineTurning("1_" + H + "_" + V);
        });

        VerticelSlider.onValueChanged.AddListener(a =>
        {
            string H = Convert.ToDouble(HorizonSlider.value).ToString("f2");
            string V = Convert.ToDouble(VerticelSlider.value).ToString("f2");
            VerticeText.text = ((int)(VerticelSlider.value * 100) + "%" + "").ToString();
            FineTurning("1_" + H + "_" + V);
        });

        RotateSlider.onValueChanged.AddListener(a =>
        {
            // The slider runs 0..1 and maps to 0..360 degrees. For example, 0.25 gives 90 and
            // sends "2_90".
            textureAngle = RotateSlider.value * 360;
            RotationText.text = ((int)(RotateSlider.value * 360) + "°").ToString();
            RotationHandle((float)textureAngle);
        });
        // Entering a size slider arms its flag, so only changes made after touching the slider are
        // sent.
        EventTriggerListener.Get(widthSllider.gameObject).onEnter += EnterWidthSlider;
        EventTriggerListener.Get(widthSllider.gameObject).onExit += ExitWidthSlider;

        EventTriggerListener.Get(lengthSlider.gameObject).onEnter += EnterlengthSlider;
        EventTriggerListener.Get(lengthSlider.gameObject).onExit += ExitlengthSlider;

        completeBtn.onClick.AddListener(() =>
        {
            EndMiniMaterialsChange();
        });

        categroyBtn.onClick.AddListener(() =>
        {
            ShowMenu();
            // Toggles between the category grid and the material grid.
            CategroyBtnState = !CategroyBtnState;
        });
        showCategroyBtn.onClick.AddListener(() =>
        {
            ClickRefreshCategroyBtn();
        });
        resetBtn.onClick.AddListener(() =>
        {
            // Restores the product's default materials, then rebuilds the left list from the fresh
            // data. CreateMat selects its first entry.
            ShareMethods.shareMethods.miniModelChangMaterial.restoreDefault();
            List<MiniModelMaterialData> changeMaterialData = ShareMethods.shareMethods.miniModelChangMaterial.openMiniModelChangeMat(CHouse3D.cHouse3D.currentChooseProduct);
            CreateMat(changeMaterialData);
            SetSelectState = false;
        });
        quitBtn.onClick.AddListener(() =>
        {
            // If anything was modified, the alert asks whether to save and passes the answer to
            // CallBack. Otherwise the panel finishes as if complete were pressed.
            if (ShareMethods.shareMethods.miniModelChangMaterial.getMiniModelIsModified())
            {
                GlobalAlterPanel.Instance.Open("是否保存修改", "取消", "确定", string.Empty, CallBack);
                // Enlarges the shared alert for this panel by setting its CanvasScaler factor to
                // 1.5.
                GlobalAlterPanel.Instance.gameObject.GetComponent<CanvasScaler>().scaleFactor = 1.5f;
            }
            else
            {
                completeBtn.onClick.Invoke();
            }
        });
    }

    /// <summary>
    /// 材质旋转按钮
    /// </summary>
    public void RotateAct()
    {
        // Adjustments need a replaced material on the selected sub-material. Otherwise a toast is
        // shown and only the menu position is refreshed.
        if (!IsChangeMaterail)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先替换材质，在进行操作", 0);
            ShowMenu();
            return;
        }
        rotatePanel.SetActive(true);
        trimPanel.SetActive(false);
        sizePanel.SetActive(false);
        // Setting RotateSlider here raises its listener whenever the value differs, so the read
        // angle is sent straight back through RotationHandle.
        CaulateTextureRotation();
        ShowMenu();
    }
    /// <summary>
    /// 材质微调按钮
    /// </summary>
    public void TrimAct()
    {
        if (!IsChangeMaterail)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先替换材质，在进行操作", 0);
            ShowMenu();
            return;
        }
        trimPanel.SetActive(true);
        sizePanel.SetActive(false);
        rotatePanel.SetActive(false);
        // The horizontal and vertical listeners are not gated, so placing the sliders resends the
        // current offset when the values change.
        CaclateTextreVerticeAndHorizon();
        ShowMenu();
    }
    /// <summary>
    /// 材质大小按钮
    /// </summary>
    public void SizeAct()
    {
        if (!IsChangeMaterail)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先替换材质，在进行操作", 0);
            ShowMenu();
            return;
        }
        sizePanel.SetActive(true);
        trimPanel.SetActive(false);
        rotatePanel.SetActive(false);

        // Reads the size and resets the enter flags, so placing the sliders here does not resend a
        // size.
        CaculateTextureWidthAndHeight();
        ShowMenu();
    }

    private void EnterWidthSlider(GameObject g0)
    {
        enterWidthSlider = true;
    }
    private void ExitWidthSlider(GameObject g0)
    {
    }
    private void EnterlengthSlider(GameObject g0)
    {
        enterLengthSlider = true;
    }
    private void ExitlengthSlider(GameObject g0)
    {
    }

    /// <summary>
    /// The alert's answer decides in closeMiniModelChangeMat whether the changes are kept. The
    /// panel then closes through the complete button.
    /// </summary>
    private void CallBack(bool state)
    {
        ShareMethods.shareMethods.miniModelChangMaterial.closeMiniModelChangeMat(state);
        completeBtn.onClick.Invoke();
    }
    private void Offset(Vector2 offset)
    {
        // A vertical ScrollRect reports y 0 at the bottom, so reaching the end requests the next
        // page. The None check allows only one page or thumbnail batch at a time.
        if (offset.y <= 0 && status == LoadStatus.None)
        {
            Index++;
            status = LoadStatus.Waiting;
            isClear = false;
            LoadMaterails();
        }

    }

    #region 网络请求
    private void GetCategory()
    {
        // Categories are asked for the current productID, which is null when ProductData found no
        // product.
        MobileController.Instance.personGetMaterialCategories(productID, MaterialCategorysCallBack, false);
    }
    private void MaterialCategorysCallBack(bool state, MaterialCategoryReponseResultData data)
    {
        // Success marks categories as loaded, so reopening the grid in this session does not
        // request them again.
        if (state && data.IsOperationSuccess)
        {
            isLoadCategory = true;
            CreateCaterogyBtnList(data.Result);
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
        }
    }
    private void CategroysCallBack(bool state, MaterialCategoryReponseResultData data)
    {
        if (state && data.IsOperationSuccess)
        {
            if (data.Result.Count > 0)
            {
                RawImage image = null;
                for (int i = 0; i < data.Result.Count; i++)
                {
                    StartCoroutine(LoadCategoryList(data.Result[i].ImageUrl, image));
                }
            }
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
        }
    }

    /// <summary>
    /// Downloads one image with WWW and puts the texture on the given RawImage when there is no
    /// error.
    /// </summary>
    IEnumerator LoadCategoryList(string url, RawImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {

            Texture2D t2 = www.texture;
            image.texture = t2;
        }
    }

    /// <summary>
    /// 分类
    /// </summary>
    /// <param name="data"></param>
    private void CreateCaterogyBtnList(List<MaterialCategoriesData> data)
    {
        // The pool is grown to at least data.Count and every button hidden. Then only the first
        // data.Count are shown. A button's name is its index, which ClcikCategroyBtn parses to
        // find categoryId.
        if (CreateCategroyBtnPool(data.Count))
        {

            for (int i = 0; i < data.Count; i++)
            {
                categoryNode[i].item.SetActive(true);
                categoryNode[i].item.name = i.ToString();
                categoryNode[i].categoryId = data[i].ID;

                // Without an image URL, a reused button keeps whatever texture it showed before.
                if (!string.IsNullOrEmpty(data[i].ImageUrl))
                {
                    StartCoroutine(LoadCategoryList(data[i].ImageUrl, categoryNode[i].image));
                }
                categoryNode[i].titleText.text = data[i].Name;
            }
        }
    }
    /// <summary>
    /// 材质
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    private void MaterialsCallBack(bool state, MaterialsReponseResultData data)
    {
        // Answers arriving after the panel is hidden or destroyed, or outside mini-model material
        // editing, are dropped without touching status.
        if (this == null || gameObject == null || gameObject.activeSelf == false) return;
		if (EditSculptureFurredCeiling.Instance != null && EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial) {
			
			if (state && data.IsOperationSuccess) {
				if (data.Result.Materials.Count > 0) {
					CreateMaterials (data.Result.Materials); 
				} else {
					// An empty page frees paging again. Index still advances on each further
					// scroll to the bottom.
					status = LoadStatus.None;
				}

			} else {
				status = LoadStatus.None;
				CSencesController.Instance.fnNewAlertCommonToast3DToIOS (data.ErrorMessage, 0);
			}
		
		}
       
    }
    private void LoadMaterails()
    {
        // Set before the connection check. When offline, no request is made and status stays
        // BeginLoading, so Offset pages no further until Open or a category change resets it.
        status = LoadStatus.BeginLoading;
        if (ZFTools.IsConnectInternet())
        {
            // Requests page Index of categoryID with ten items per page.
            MobileController.Instance.personGetMaterials(categoryID, Index, 10, 0, string.Empty, this.MaterialsCallBack);
        }
    }
    #endregion
    #region 创建材质
    private void CreateMaterials(List<MaterialLibraryData> jsonData)
    {
        if (jsonData.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < jsonData.Count; i++)
        {
            // One button per material, parented under materialParent and named by the material ID,
            // which GetSolutionData and the cache path rely on.
            GameObject go = Instantiate(materialPrefab, materialParent);
            go.name = jsonData[i].ID.ToString();
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            MaterialsNode node = new MaterialsNode();
            node.item = go;
            node.libraryData = jsonData[i];
            node.image = go.transform.Find("contentImage").GetComponent<Image>();
            node.imageCover = go.transform.Find("CoverImage").GetComponent<Image>();
            node.imageCover.gameObject.SetActive(false);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["url"] = node.libraryData.DisplayImageUrl;
            dic["image"] = node.image;
            dic["name"] = node.item.name;
            bool iscontent = false;
            string imageFileName = System.IO.Path.GetFileName(jsonData[i].DisplayImageUrl);
            // A thumbnail already cached at this path is shown at once. Otherwise the entry is
            // queued for LoadSolutionImage.
            string solutionImagePath = materialsPath(node.item.name, imageFileName);

            if (ZFTools.DisplaySprite(solutionImagePath) != null)
            {
                go.transform.Find("contentImage").GetComponent<Image>().sprite = ZFTools.DisplaySprite(solutionImagePath);
                iscontent = true;

            }
            if (!iscontent)
            {
                waitLoading.Add(dic);
            }
            go.GetComponent<Button>().onClick.AddListener(() => { ClickMaterialBg(go); });

            items.Add(node);
        }
        if (ZFTools.IsConnectInternet())
        {
            // Started only when online. If every thumbnail was cached, the loop is skipped and
            // status returns to None at once.
            StartCoroutine(LoadSolutionImage());
        }
    }
    private IEnumerator LoadSolutionImage()
    {
        // Thumbnails download one at a time, always taking the head of the queue. A failed
        // download, or one whose Image is gone, is removed as well, so the queue keeps moving.
        while (waitLoading.Count > 0)
        {
            // Status stays Loading or Finished while items remain. Finished is replaced by Loading
            // before the next yield, so Offset sees None only after the queue is empty.
            status = LoadStatus.Loading;
            Dictionary<string, object> dic = waitLoading[0];
            string url = dic["url"].ToString();
            Image image = dic["image"] as Image;
            string name = dic["name"].ToString();
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error) && image != null)
            {
                //加载图片
                string fileName = System.IO.Path.GetFileName(url);
                string filePath = materialsPath(name, fileName);
                // The downloaded bytes are written to the cache path, so CreateMaterials finds the
                // thumbnail there next time.
                ShareMethods.CreateAssetsFile(filePath, www.bytes, www.bytes.Length);

                Texture2D t2 = www.texture;
                Sprite solutionSprite = Sprite.Create(t2, new Rect(0, 0, t2.width, t2.height), new Vector2(0.5f, 0.5f));
                image.sprite = solutionSprite;
            }
            //移除
            if (waitLoading.Count > 0)
            {
                waitLoading.RemoveAt(0);
            }

            // Textures from finished downloads are unloaded once no longer referenced, one item at
            // a time.
            Resources.UnloadUnusedAssets();
            status = LoadStatus.Finished;
        }
        if (waitLoading.Count == 0)
        {
            status = LoadStatus.None;
        }
    }

    private string materialsPath(string idStr, string fileName)
    {
        string savePath = null;
        // The cache path depends on the platform. For example, on iPhone the ID "123" and file
        // "a.jpg" give persistentDataPath + "/APP/Others/Materials/123/a.jpg". Platforms not
        // listed get null.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            savePath = Application.dataPath.Replace("Assets", "AssetBundles") + "/Materials/" + idStr + "/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the Windows editor "C:/proj/Assets" becomes
            // "C:/proj/AssetBundles\Materials\123\a.jpg", then all slashes turn into backslashes.
            savePath = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\Materials\\" + idStr + "\\" + fileName;
            savePath = savePath.Replace("/", "\\");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            savePath = Application.persistentDataPath + "/APP/Others/Materials/" + idStr + "/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            savePath = CSencesController.strAndroidPath + "Others/Materials/" + idStr + "/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            savePath = Application.persistentDataPath + "/App/Others/Materials/" + idStr + "/" + fileName;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("materialsPath 22 path=" + savePath, false);
        return savePath;
    }
    /// <summary>
    /// 选中材质
    /// </summary>
    /// <param name="go"></param>
    private void ClickMaterialBg(GameObject go)
    {
        // Picking a material shows the reset button and marks only the clicked button with its
        // cover image.
        SetSelectState = true;
        MaterialsNode value = GetSolutionData(go.name);
        foreach (MaterialsNode node in items)
        {
            if (node.item.name.Equals(go.name))
            {
                node.imageCover.gameObject.SetActive(true);
            }
            else
            {
                node.imageCover.gameObject.SetActive(false);
            }
        }

        miniMaterialLibrayData = value.libraryData;
        // Applies the chosen library material to the sub-material selected in the left list.
        ShareMethods.shareMethods.miniModelChangMaterial.changeMiniModelMaterial(miniMaterialLibrayData, MiniModeMatData);

        // The left entry takes the clicked thumbnail's texture and a white tint, so the texture
        // shows without the old material colour.
        miniNode[leftMatIndex].image.texture = go.transform.Find("contentImage").GetComponent<Image>().mainTexture;
        miniNode[leftMatIndex].Imagecolor = Color.white;
        ShowMenu();
    }

    /// <summary>
    /// Linear search by material ID. Returns the first match, or null when nothing matches.
    /// </summary>
    private MaterialsNode GetSolutionData(string id)
    {
        MaterialsNode node = null;
        if (items.Count > 0)
        {
            foreach (MaterialsNode n in items)
            {
                if (n.item.name.Equals(id))
                {
                    node = n;
                    break;
                }
            }
        }
        return node;
    }

    /// <summary>
    /// 点击类别按钮 进入类别选中 当前选中类别的对应材质
    /// </summary>
    /// <param name="go"></param>
    private void ClcikCategroyBtn(GameObject go)
    {
        // The button name is its index in categoryNode, set in CreateCaterogyBtnList.
        int index = int.Parse(go.name);
        isClear = true;
        Index = 1;
        categoryID = categoryNode[index].categoryId;
        tempCategoryID = categoryID;
        // The grid is open whenever its buttons can be clicked, so this toggle closes it and shows
        // the material grid.
        CategroyBtnState = !CategroyBtnState;//关着状态 

        showCategroy.gameObject.SetActive(true);
        //显示当前页面左上角跟右上角的信息
        CategroyImage.texture = categoryNode[index].image.texture;
        CategroyTxt.text = categoryNode[index].titleText.text;

        if (MatTIp.activeSelf)
        {
            MatTIp.SetActive(false);
        }

        line.SetActive(true);

        // The closing setter clears nothing, so the old list, its coroutines and its queue are
        // cleared here before page 1 of the new category loads.
        StopAllCoroutines();
        if (items.Count > 0)
        {
            items.Clear();
        }
        DestroyExistPrefab();
        if (waitLoading.Count > 0)
        {
            waitLoading.Clear();
        }
        LoadMaterails();
        ShowMenu();
    }

    private void ClickRefreshCategroyBtn()
    {

        // Reloads page 1 of the same category after clearing the current list and pending
        // downloads.
        Index = 1;

        StopAllCoroutines();
        if (items.Count > 0)
        {
            items.Clear();
        }
        DestroyExistPrefab();
        if (waitLoading.Count > 0)
        {
            waitLoading.Clear();
        }
        LoadMaterails();
    }

    private void RotationHandle(float angle)
    {
        string dir = string.Format("2_{0}", angle);
        FineTurning(dir);
    }

    /// <summary>
    /// dir参数改变 
    /// width height angle
    /// widthSllider
    /// </summary>
    /// <param name="dir"></param>
    private void FineTurning(string dir)
    {
        // Every adjustment goes to the selected sub-material by name, together with the last
        // chosen library material. The code prefix selects size (0), offset (1) or angle (2).
        ShareMethods.shareMethods.miniModelChangMaterial.SetMatSizeAndAngleByMatName(MiniModeMatData.materialName, dir, miniMaterialLibrayData);
    }
    #endregion


    #region Image is sub material's or showcase's
    /// <summary>
    /// Open Minipanel 获取小产品信息
    /// </summary>
    /// <param name="data"></param>
    public void Open(List<MiniModelMaterialData> data)
    {
        // ProductData must run first because LoadProductOrMaterails reads the CompanyID and
        // CanSell it sets.
        ProductData();
        if (LoadProductOrMaterails)
        {
            listTitleText.text = "工厂材质";
        }
        else
        {
            listTitleText.text = "材质列表";
        }
        CUserInterface.fnSetLoading("0");
        enterLengthSlider = false;
        enterLengthSlider = false;
        isLoadCategory = false;

        categroyGame.SetActive(false);
        MaterialGame.SetActive(false);
        materialPrefab.SetActive(false);
        showCategroy.gameObject.SetActive(false);
        trimPanel.SetActive(false);
        sizePanel.SetActive(false);
        rotatePanel.SetActive(false);
        line.SetActive(false);
        // Labels are refreshed from the sliders' current values, which may still hold the last
        // product's settings.
        lengthText.text = ((int)(lengthSlider.value * 100) + "%" + "").ToString();
        widthText.text = ((int)(widthSllider.value * 100) + "%" + "").ToString();
        horizonText.text = ((int)(HorizonSlider.value * 100) + "%" + "").ToString();
        VerticeText.text = ((int)(VerticelSlider.value * 100) + "%" + "").ToString();
        RotationText.text = ((int)(RotateSlider.value * 360) + "°").ToString();
        // The material tip shows once and then its stored flag is cleared.
        if (ZFTools.getMobileMatStringStatus() == 1)
        {
            MatTIp.SetActive(true);
            ZFTools.setMobileMatStringStatus(0);
        }

        // Clears any stuck paging state from the last session.
        status = LoadStatus.None;
        string deviceModel = SystemInfo.deviceModel;
        if (ShareMethods.iPhoneX)
        {

            leftPanel.transform.localPosition = new Vector3(0f, 0, 0);
        }
        gameObject.SetActive(true);
        lockToggle.isOn = true;
        // Builds the left list and selects its first sub-material, which sets MiniModeMatData.
        CreateMat(data);
        // The state is forced closed and the click toggles it open. Since isLoadCategory was just
        // cleared, every Open requests the categories again.
        CategroyBtnState = false;
        categroyBtn.onClick.Invoke();
    }

    /// <summary>
    /// 创建材质列表
    /// </summary>
    private void CreateMat(List<MiniModelMaterialData> data)
    {
        // Null or empty data changes nothing, and the previous left list stays as it was.
        if (data != null && data.Count > 0)
        {
            // The pool grows to data.Count, and all entries are hidden and deselected before the
            // first data.Count are shown. Each entry's name is its index, which MatClick parses.
            if (CreatePool(data.Count))
            {
                for (int i = 0; i < data.Count; i++)
                {
                    miniNode[i].item.SetActive(true);
                    miniNode[i].item.name = i.ToString();
                    string str = (i + 1).ToString();
                    miniNode[i].image.texture = data[i].DiffuseTexture;
                    miniNode[i].Imagecolor = data[i].RGBColor;
                    miniNode[i].MiniData = data[i];
                }
            }
            MatClick(miniNode[0].item);
        }
    }

    /// <summary>
    /// 材质列表点击事件
    /// </summary>
    /// <param name="go"></param>
    private void MatClick(GameObject go)
    {

        // Exactly one entry is marked selected, through its background image, and all others are
        // cleared.
        leftMatIndex = int.Parse(go.name);
        for (int i = 0; i < miniNode.Count; i++)
        {
            if (i == leftMatIndex)
            {
                miniNode[i].State = (true);
            }
            else
            {
                miniNode[i].State = (false);
            }
        }

        materialPanel.SetActive(true);
        trimPanel.SetActive(false);
        sizePanel.SetActive(false);
        rotatePanel.SetActive(false);
        // Later adjustments and material swaps target this sub-material. ShowMenu runs before
        // selectMiniModelSubMaterial returns the new UV offset.
        MiniModeMatData = miniNode[leftMatIndex].MiniData;
        ShowMenu();
        _OffsetV2 = ShareMethods.shareMethods.miniModelChangMaterial.selectMiniModelSubMaterial(miniNode[leftMatIndex].MiniData);
    }
    public void ShowMenu()
    {
        if (miniNode != null)
        {
            // Only the first selected entry counts. With none selected, no menu request is sent.
            foreach (MiniNode node in miniNode)
            {
                if (node!=null&&node.State)
                {
                    ShowMenuControllerDto menuController = new ShowMenuControllerDto();
                    menuController.MenuType = ActionTopViewType.MiniModelClickType;
                    menuController.MenuMsg = string.Empty;
                    menuController.MenuLocation = new ShowMenuControllerPointDto();
                    Vector3 V3 = UILocate.position;
                    menuController.MenuLocation.X = V3.x / Screen.width;
                    // Screen position is turned into 0..1 fractions with the origin at the top
                    // left. For example, on a 1000 × 2000 screen, UILocate at (250, 1500) gives X
                    // 0.25 and Y 0.25.
                    menuController.MenuLocation.Y = (Screen.height - V3.y) / Screen.height;

                    string str = JsonConvert.SerializeObject(menuController);
                    CSencesController.Instance.fnShowMenuController(str);
                    break;
                }
            }
            
        }
    }
    /// <summary>
    /// 计算uv 设置微调滑块
    /// </summary>
    private void CaclateTextreVerticeAndHorizon()
    {
        if (VerticelSlider != null)
        {
            // The UV offset is wrapped into 0..1 for the slider. For example, an offset x of -1.25
            // gives 0.75.
            VerticelSlider.value = Mathf.Repeat(_OffsetV2.y, 1f);
        }
        if (HorizonSlider != null)
        {
            HorizonSlider.value = Mathf.Repeat(_OffsetV2.x, 1f);
        }
    }
    /// <summary>
    /// 计算长宽 设置长宽滑块 设置angle
    /// </summary>
    private void CaculateTextureWidthAndHeight()
    {
        ShareMethods.shareMethods.miniModelChangMaterial.RetrunMaterialWidthAndHeight(MiniModeMatData.materialName, out width, out height, out textureAngle, out defaultWidth, out defaultLength);

        enterLengthSlider = false;
        enterWidthSlider = false;
        // A zero size or default falls back to 30%. Otherwise the ratio is used. For example, 450
        // / 600 gives 0.75. With the lock on, the width listener copies into the length slider,
        // and the length assignment then copies its ratio back, so both end at the length ratio.
        if (width == 0 || defaultWidth == 0)
        {
            widthSllider.value = 0.3f;
        }
        else
        {
            widthSllider.value = (float)width / defaultWidth;
        }
        if (height == 0 || defaultLength == 0)
        {
            lengthSlider.value = 0.3f;
        }
        else
        {
            lengthSlider.value = (float)height / defaultLength;
        }
    }

    private void CaulateTextureRotation()
    {
        if (MiniModeMatData != null)
        {
            ShareMethods.shareMethods.miniModelChangMaterial.RetrunMaterialWidthAndHeight(MiniModeMatData.materialName, out width, out height, out textureAngle, out defaultWidth, out defaultLength);
            // Degrees map to slider position. For example, 90 gives 0.25.
            RotateSlider.value = (float)textureAngle / 360;
        }
    }
    /// <summary>
    /// 创建对象池
    /// </summary>
    /// <param name="count"></param>
    private bool CreatePool(int count)
    {
        // Returns false only without a prefab. The pool grows to count but never shrinks.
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
            node.bgImage = item.transform.Find("bg").GetComponent<Image>();
            node.image = item.transform.Find("contentImage").GetComponentInChildren<RawImage>();
            // The lambda captures this button, so each click passes its own GameObject to
            // MatClick.
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                MatClick(item);
            });
            miniNode.Add(node);
        }
        // Every pooled entry is hidden and deselected, leaving callers to show the ones they need.
        for (int i = 0; i < miniNode.Count; i++)
        {
            miniNode[i].item.SetActive(false);
            miniNode[i].State = (false);
        }
        return true;
    }

    private bool CreateCategroyBtnPool(int count)
    {
        // Same growing pool as CreatePool, for category buttons. It returns false only without a
        // prefab.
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
            item.GetComponent<Button>().onClick.AddListener(() => { ClcikCategroyBtn(item); });
            CategoryBtnNode node = new CategoryBtnNode();
            node.item = item;
            node.image = item.GetComponentInChildren<RawImage>();
            node.titleText = item.GetComponentInChildren<Text>();
            categoryNode.Add(node);
        }
        for (int i = 0; i < categoryNode.Count; i++)
        {
            categoryNode[i].item.SetActive(false);
        }
        return true;
    }
    /// <summary>
    /// Close Minipanel
    /// </summary>
    public void Close()
    {
        // Close does not reset status or the category flags. Open resets those on the next show.
        lockToggle.isOn = false;

        gameObject.SetActive(false);
        if (MatTIp.activeSelf)
        {
            MatTIp.SetActive(false);
        }
        // Stops pending thumbnail and category image downloads before emptying the lists and
        // removing material buttons.
        StopAllCoroutines();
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
    private void DestroyExistPrefab()
    {
        if (materialParent.childCount > 0)
        {
            // Destroys children from last to first so the indices stay valid, and keeps the child
            // at index 0.
            for (int i = materialParent.childCount - 1; i >= 1; i--)
            {
                DestroyImmediate(materialParent.GetChild(i).gameObject);
            }
        }
    }

    private void EndMiniMaterialsChange()
    {
        // Saves the current edit, restores lighting and tells the UI before closing the panel.
        EditSculptureFurredCeiling.Instance.saveCurClickEdit();

        ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();
        CUserInterface.fnMiniModelMaterialComplete();
        Close();
    }

    public void unSelect()
    {
        // The first selected entry decides the step back. An open adjustment panel is closed.
        // Otherwise the material panel hides, lighting resets and every entry is deselected. With
        // no selection nothing happens.
        foreach (MiniNode node in miniNode)
        {
            if (node.State)
            {
                if (trimPanel.activeSelf || sizePanel.activeSelf || rotatePanel.activeSelf)
                {
                    ShowMenu();
                    trimPanel.SetActive(false);
                    sizePanel.SetActive(false);
                    rotatePanel.SetActive(false);
                }
                else
                {
                    materialPanel.SetActive(false);
                    ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();
                    foreach (MiniNode n in miniNode)
                    {
                        n.State = false;
                    } 
                }
                break;
            }
        }
    }
    #endregion
    #region Model
    /// <summary>
    /// Pooled left-list entry. Its selection state lives in whether the background image is
    /// enabled.
    /// </summary>
    private class MiniNode
    {
        public GameObject item;
        public RawImage image;
        public MiniModelMaterialData MiniData;
        public Image bgImage;
        public Color Imagecolor
        {

            set
            {
                image.color = value;
            }
        }
        public bool State
        {
            get
            {
                return bgImage.enabled;
            }
            set
            {
                if (value)
                {
                    bgImage.enabled = (true);
                }
                else
                {
                    bgImage.enabled = (false);
                }
            }
        }
    }

    /// <summary>
    /// Pooled category button. Its categoryId is the ID requested when the button is clicked.
    /// </summary>
    class CategoryBtnNode
    {
        public GameObject item;
        public RawImage image;
        public int categoryId;
        public Text titleText;
    }

    /// <summary>
    /// One listed material. The item is named by the library data's ID, and imageCover marks the
    /// selected one.
    /// </summary>
    private class MaterialsNode
    {
        public GameObject item;
        public Image imageCover;
        public MaterialLibraryData libraryData;
        public Image image;
    }
    #endregion
}
