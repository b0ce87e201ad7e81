/*
 * Material-change window for the selected mini model, with three tabs that each drive their own
 * ChangeMatPageCtl: a category browser with search, a list paged with type 6 and one paged with
 * type 7. Open looks up the product's ID, company and CanSell flag and then turns on the first
 * tab. That tab's handler requests categories, and choosing a category pages that category.
 * Switching tabs stops the other two controllers' downloads and slides their panels away. Cancel,
 * complete and close all save the edit state, notify the interface and close the window. Close
 * then clears the toggles, the search state and every built list.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ChangeMatPanel : UIBase
{
    public Button CancelBtn;

    public Toggle MatsTog;
    public Image MatsTogImage;
    public Text MatTogText;

    public Toggle FavTog;
    public Image FavTogImage;
    public Text FavText;

    public Toggle MineTog;
    public Image MineTogImage;
    public Text MineText;

    public GameObject MatCateBtn;
    public GameObject MatsPanel;
    public InputField SearchInput;
    public Button SearchBtn;
    public GameObject SearchImage;
    public Button CloseBtn;
    public Transform MatCateContentTrans;
    public ScrollRect CateView;
    public Button CateLeftBtn;
    public Button CateRightBtn;
    public Transform MatsContentTrans;
    public ChangeMatPageCtl MatPageCtl;

    public GameObject FavPanel;
    public Transform FavContentTrans;
    public ChangeMatPageCtl FavPageCrl;

    public GameObject MinePanel;
    public Transform MineContentTrans;
    public ChangeMatPageCtl MinePageCrl;
    public Button completeBtn;
    public Button ResetBtn;
    [HideInInspector]
    public long? productID;
    [HideInInspector]
    public int CompanyID;
    /// <summary>
    /// Filled by ProductData; together with CompanyID it decides LoadProductOrMaterails.
    /// </summary>
    private bool CanSell = false;
    private Color TextBlack = new Color(131 / 255f, 131 / 255f, 131 / 255f);
    private Color CateBlack = new Color(151 / 255f, 151 / 255f, 151 / 255f);
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        // The save prompt appears only when the model was modified. The chosen answer goes to
        // closeMiniModelChangeMat, and the window is left either way.
        CancelBtn.onClick.AddListener(() =>
        {
            if (ShareMethods.shareMethods.miniModelChangMaterial.getMiniModelIsModified())
            {
                    GlobalAlterPanel.Instance.Open("是否保存修改", "取消", "确定", string.Empty, (n) => {
                        ShareMethods.shareMethods.miniModelChangMaterial.closeMiniModelChangeMat(n);
                        EndMiniMaterialsChange();//离开小模型材质编辑界面
                });
            }
            else
            {
                EndMiniMaterialsChange();
            }
        });

        // Each tab's handler recolours its tab for both on and off. Turning this tab on requests
        // the categories again each time, and the category reply reloads the list.
        MatsTog.onValueChanged.AddListener((n) =>
        {
            SwitchMainTog(MatsTogImage, MatTogText, n);
            if (n)
            {
                FavPageCrl.CloseRestPageCtl();
                MinePageCrl.CloseRestPageCtl();
                MatsPanel.SetActive(true);
                FavPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
                MinePanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
                PCController.pcController.personGetMaterialCategories(productID, MaterialCategorysCallBack, true);
                
            }
        });
        // Page size 10, type 6, category 0 and no search text. The type 7 tab is set up the same
        // way.
        FavTog.onValueChanged.AddListener((n) =>
        {
            SwitchMainTog(FavTogImage, FavText, n);
            if (n)
            {
                MatPageCtl.CloseRestPageCtl();
                MinePageCrl.CloseRestPageCtl();
                MatsPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();

                FavPanel.SetActive(true);
                MinePanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
                FavPageCrl.SetPageState(0, 10, 6, string.Empty);
            }
        });
        MineTog.onValueChanged.AddListener((n) =>
        {
            SwitchMainTog(MineTogImage, MineText, n);
            if (n)
            {
                MatPageCtl.CloseRestPageCtl();
                FavPageCrl.CloseRestPageCtl();
                MatsPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
                FavPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();

                MinePanel.SetActive(true);
                MinePageCrl.SetPageState(0, 10, 7, string.Empty);
            }
        });
        // A search uses category 0, type 0 and the typed text. It hides the category strip while
        // the results show, and empty text is ignored.
        SearchBtn.onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(SearchInput.text))
            {
                MatPageCtl.SetPageState(0, 10, 0, SearchInput.text);
                CateView.gameObject.SetActive(false);
            }
        });
        SearchInput.onValueChanged.AddListener((a) =>
        {
            // Reacts only while the user is typing, so text set from code does not swap the icons.
            if (SearchInput.isFocused)
            {
                if (!string.IsNullOrEmpty(SearchInput.text))
                {
                    SearchImage.SetActive(false);
                    CloseBtn.gameObject.SetActive(true);
                }
                else
                {
                    SearchImage.SetActive(true);
                    CloseBtn.gameObject.SetActive(false);
                }
            }
        });
        // The category strip is hidden only after a search. Clearing the search brings it back and
        // re-fires the selected category's handler so that category's list replaces the results.
        CloseBtn.onClick.AddListener(() =>
        {
            SearchInput.text = null;
            SearchImage.SetActive(true);
            CloseBtn.gameObject.SetActive(false);
            if (!CateView.gameObject.activeSelf)
            {
                CateView.gameObject.SetActive(true);
                foreach (var item in CateView.GetComponentsInChildren<Toggle>())
                {
                    if (item.isOn)
                    {
                        item.onValueChanged.Invoke(true); ;
                        break;
                    }
                }
            }
        });
        CateLeftBtn.onClick.AddListener(() =>
        {
            // horizontalNormalizedPosition runs from 0 at the left to 1 at the right, so a step of
            // 5 is larger than the whole range.
            CateView.horizontalNormalizedPosition -= 5f;
        });
        CateRightBtn.onClick.AddListener(() =>
        {
            CateView.horizontalNormalizedPosition += 5f;
        });
        completeBtn.onClick.AddListener(() =>
        {
            EndMiniMaterialsChange();
        });
        ResetBtn.onClick.AddListener(() =>
        {
            // Restores the default materials, then reopens the change data for the chosen product
            // and stores it on ChangeMatNodePanel.
            ShareMethods.shareMethods.miniModelChangMaterial.restoreDefault();
            UIBaseManger.GetWindow<ChangeMatNodePanel>().MiniMaterialData = ShareMethods.shareMethods.miniModelChangMaterial.openMiniModelChangeMat(CHouse3D.cHouse3D.currentChooseProduct);
        });
    }

    /// <summary>
    /// An active tab gets a white image and white text; an inactive one gets the brand green image
    /// and grey text.
    /// </summary>
    void SwitchMainTog(Image image, Text text, bool n)
    {
        image.color = n ? Color.white : ShareMethods.shareMethods.BrandGreen;
        text.color = n ? Color.white : TextBlack;
    }

    /// <summary>
    /// Clears the previous product's values first, so they stay null, 0 and false when the chosen
    /// object's name matches no product or the lookup returns nothing.
    /// </summary>
    public void ProductData()
    {
        Dictionary<int, Products> dic;
        Products m_Products = null;
        productID = null;
        CompanyID = 0;
        CanSell = false;
        RoomProductDto m_ProductsDto = ShareMethods.GetProductDataByGUID(CHouse3D.cHouse3D.currentChooseProduct.name);
        if (m_ProductsDto != null)
        {
            CSencesController.Instance.GetProductInfoByProducts(m_ProductsDto.productID, out dic);
            if (dic.Count > 0)
            {
                m_Products = dic[int.Parse(m_ProductsDto.productID)];
                productID = long.Parse(m_Products.ID);
                CompanyID = m_Products.ProductCompanyID;
                CanSell = m_Products.CanSell;
            }
        }
    }

    /// <summary>
    /// ProductData must run before the tab turns on, because the tab's handler requests categories
    /// for productID. Close turns every tab off, so this assignment is a real change and fires that
    /// handler.
    /// </summary>
    public override void Open(string data)
    {
        ProductData();
        UIBaseManger.GetWindow<SetCameraScalePanel>().Close();
        base.Open(string.Empty);
        MatsTog.isOn = true;
    }

    /// <summary>
    /// Rebuilds the category toggles in one ToggleGroup. Turning the first one on fires its
    /// handler, which loads page 1 of that category.
    /// </summary>
    void MaterialCategorysCallBack(bool state, MaterialCategoryReponseResultData data)
    {
        if (state && data.IsOperationSuccess)
        {
            DestroyTransPrefab(MatCateContentTrans);
            foreach (MaterialCategoriesData _cate in data.Result)
            {
                GameObject material = Instantiate(MatCateBtn, MatCateContentTrans);
                Text _cateText = material.GetComponentInChildren<Text>();
                _cateText.text = _cate.Name;
                material.GetComponent<Toggle>().group = MatCateContentTrans.GetComponent<ToggleGroup>();

                material.GetComponent<Toggle>().onValueChanged.AddListener((n) =>
                {
                    _cateText.color = n ? Color.white : CateBlack;
                    if (n)
                    {
                        MatPageCtl.SetPageState(_cate.ID, 10, 0, string.Empty);
                    }
                });
            }
            if (MatCateContentTrans.GetChild(0) != null && MatCateContentTrans.GetChild(0).GetComponent<Toggle>() != null)
            {
                MatCateContentTrans.GetChild(0).GetComponent<Toggle>().isOn = true;
            }
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
        }
    }

    /// <summary>
    /// 离开小模型材质编辑界面
    /// </summary>
    void EndMiniMaterialsChange()
    {
        EditSculptureFurredCeiling.Instance.saveCurClickEdit();
        ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();      
        CUserInterface.fnMiniModelMaterialComplete();
        Close();
    }

    /// <summary>
    /// Turning the tabs off fires their handlers with false, which only recolours them. The search
    /// and category strip go back to their opening state, and the built lists are destroyed.
    /// </summary>
    public override void Close()
    {
        base.Close();
        MatsTog.isOn = false;
        FavTog.isOn = false;
        MineTog.isOn = false;
        SearchInput.text = null;
        SearchImage.SetActive(true);
        CloseBtn.gameObject.SetActive(false);
        CateView.gameObject.SetActive(true);


        UIBaseManger.GetWindow<ChangeMatNodePanel>().Close();
        UIBaseManger.GetWindow<ChangeMatNodePanel>().CleanState();
        DestroyExistPrefab();
    }

    /// <summary>
    /// Walks backwards so indices stay valid as children are destroyed.
    /// </summary>
    public void DestroyTransPrefab(Transform trans)
    {
        if (trans.childCount >= 1)
        {
            for (int j = trans.childCount - 1; j >= 0; j--)
            {
                DestroyImmediate(trans.GetChild(j).gameObject);
            }
        }
    }

    /// <summary>
    /// Each container is cleared only when it holds more than one child; a container with exactly
    /// one child is left as it is.
    /// </summary>
    void DestroyExistPrefab()
    {
        if (MatCateContentTrans.childCount > 1)
        {
            for (int j = MatCateContentTrans.childCount - 1; j >= 0; j--)
            {
                DestroyImmediate(MatCateContentTrans.GetChild(j).gameObject);
            }
        }
        if (MatsContentTrans.childCount > 1)
        {
            for (int j = MatsContentTrans.childCount - 1; j >= 0; j--)
            {
                DestroyImmediate(MatsContentTrans.GetChild(j).gameObject);
            }
        }
        if (FavContentTrans.childCount > 1)
        {
            for (int j = FavContentTrans.childCount - 1; j >= 0; j--)
            {
                DestroyImmediate(FavContentTrans.GetChild(j).gameObject);
            }
        }
        if (MineContentTrans.childCount > 1)
        {
            for (int j = MineContentTrans.childCount - 1; j >= 0; j--)
            {
                DestroyImmediate(MineContentTrans.GetChild(j).gameObject);
            }
        }
    }

    /// <summary>
    /// Parsed again from the stored login JSON on every read. It is null when nothing is stored.
    /// </summary>
    public MutilDeviceLoginReponseResultData D3UserData
    {
        get
        {
            string resultData = ZFTools.GetLoginD3UserDataJsonStr();
            if (string.IsNullOrEmpty(resultData))
            {
                return null;
            }
            return JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(resultData);
        }
    }

    /// <summary>
    /// True only for a logged-in user whose company matches the product's company, and only when
    /// that product CanSell.
    /// </summary>
    public bool LoadProductOrMaterails
    {
        get
        {
            bool load = false;
            if (D3UserData == null)
            {
                return load;
            }
            if (D3UserData.CompanyID == CompanyID && CanSell)
            {
                load = true;
            }
            return load;
        }
    }
}
