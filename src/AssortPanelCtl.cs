/*
 * Shows the recommended products for one product as a paged grid of cards. Init wires the tab
 * toggle, the previous and next buttons and the page-jump field; each of them sets PageIndex and
 * calls GetAssort. GetAssort clears the grid, locks the controls, shows the loading image and
 * requests the page for ProductID. RecommedCallBack then unlocks the controls, recomputes
 * PageCount and builds one card per returned product, with logo, VIP marker, drag support and
 * hover tip. ProductID must be set before a request goes out, and Close clears it along with the
 * paging state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AssortPanelCtl : MonoBehaviour
{
    /// <summary>
    /// 推荐产品
    /// </summary>
    public Toggle assortTog;
    public GameObject ProductItem;
    public GameObject NoAssort;
    /// <summary>
    /// 加载界面
    /// </summary>
    public GameObject LoadImage;

    public GameObject BiggerShow;
    public Transform AssortTrans;
    /// <summary>
    /// Local position given to the first child of each card's "Tip" object, so every hover preview
    /// opens at the same offset.
    /// </summary>
    private Vector3 showimageVec = new Vector3(-330, -97, 0);
    public InputField jumpField;
    /// <summary>
    /// 总页数
    /// </summary>
    public Text PageCountText;
    /// <summary>
    /// 上一页
    /// </summary>
    public Button lastBtn;
    /// <summary>
    /// 下一页
    /// </summary>
    public Button nextBtn;
    public int ProductID;
    /// <summary>
    /// The page number starts at 1, and the PageIndex setter keeps it within 1..PageCount.
    /// </summary>
    private int pageIndex = 1;

    public int PageIndex
    {
        get
        {
            return pageIndex;
        }
        // The upper bound is applied first and the lower bound second, so the lower bound wins.
        // With PageCount 3, 5 becomes 3 and 0 becomes 1; with PageCount 0, any value ends up as 1.
        private set
        {
            if (value >= PageCount)
            {
                value = PageCount;
            }
            if (value <= 1)
            {
                value = 1;
            }
            pageIndex = value;
        }
    }
    private int pageCount = 0;
    public int PageCount
    {
        get
        {
            return pageCount;
        }
        // The setter also sets the paging buttons: one page or fewer disables both, and more pages
        // while on page 1 enables only "next". Every other case leaves the buttons as they are.
        private set
        {
            if (value <= 1)
            {
                ButtonState(false, false);
            }
            else if (value > 1 && PageIndex == 1)
            {
                ButtonState(false, true);
            }
            pageCount = value;
        }
    }

    private void ButtonState(bool left, bool right)
    {
        lastBtn.interactable = left;
        nextBtn.interactable = right;
    }

    /// <summary>
    /// Call this once, because each call adds another copy of every listener.
    /// </summary>
    public void Init()
    {
        assortTog.onValueChanged.AddListener((bool n) =>
        {
            if (n)
            {
                // Switching to this tab restarts from the first page.
                PageIndex = 1;
                GetAssort();
            }
        });
        lastBtn.onClick.AddListener(() =>
        {
            PageIndex--;
            GetAssort();
        });
        nextBtn.onClick.AddListener(() =>
        {
            PageIndex++;
            GetAssort();
        });

        jumpField.onEndEdit.AddListener((string a) =>
        {
            // A failed parse leaves page at 0, which becomes page 1 below; a number above
            // PageCount jumps to the last page.
            int page;
            int.TryParse(jumpField.text, out page);
            if (page <= PageCount)
            {
                PageIndex = page >= 1 ? page : 1;
            }
            else
            {
                PageIndex = PageCount;
            }
            GetAssort();
        });
    }
    /// <summary>
    /// The grid is cleared, and the buttons and jump field stay disabled until the response
    /// arrives. With ProductID 0 no request is sent, so the loading image stays shown.
    /// </summary>
    public void GetAssort()
    {
        DestroyAssort();
        ButtonState(false, false);
        jumpField.enabled = false;
        LoadImage.SetActive(true);
        if (ProductID != 0)
        {
            PCController.pcController.GetRecommedProducts(ZFTools.GetCustomerID(), ProductID, PageIndex, RecommedCallBack);
        }
    }
    public void DestroyAssort()
    {
        // The loop runs backwards because each immediate destroy shrinks childCount at once, and
        // the old cards are gone before the new ones are created in the same frame.
        for (int i = AssortTrans.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(AssortTrans.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// When the operation fails nothing here runs, so the loading image and the locked controls
    /// stay as GetAssort left them.
    /// </summary>
    private void RecommedCallBack(bool state, GetRecommedProductResulstData data)
    {
        if (data.IsOperationSuccess)
        {
            LoadImage.SetActive(false);
            // This uses the PageCount held before the assignment below, and the PageCount setter
            // may then change this button state again.
            ButtonState(pageIndex > 1, pageIndex < PageCount);
            jumpField.enabled = true;
            NoAssort.SetActive(data.Result.RecordCount == 0);
            // Pages hold six products: 14 records give 14/6+1 = 3 pages.
            PageCount = data.Result.RecordCount / 6 + 1;
            PageCountText.text = string.Format("/{0}页", PageCount);
            jumpField.text = PageIndex.ToString();
            // The returned products are written to the local database before their cards are
            // built.
            PCDatabase.pcDatabase.insertProductByServiceResponseDatas(data.Result.Products, false);
            foreach (ServiceResponseProductData item in data.Result.Products)
            {
                GameObject tempItem = Instantiate(ProductItem, AssortTrans);
                // The product ID and image URL are stored as the names of child objects under
                // "recordID", where other components on the card can read them.
                tempItem.transform.Find("recordID").Find("ID").name = item.ID.ToString();
                tempItem.transform.Find("recordID").Find("ButtonImageUrl").name = item.ButtonImageUrl;
                Image image = tempItem.transform.Find("Image").GetComponent<Image>();
                if (item.ButtonImageUrl != null)
                {
                    DownLoadUIManger.Instance.DownLoadTexture(item.ButtonImageUrl, image, item.ID.ToString(), false, null);
                }

                string productCompnayID = item.ProductCompanyID.ToString();
                // The company logo is read from a local file under GeneralPath; when that file is
                // absent, the whole logo container is hidden.
                string LogoPath = ZFTools.GeneralPath + "/Logos/" + productCompnayID + "/" + productCompnayID + ".png";
                GameObject VipSignture = tempItem.transform.Find("mutiMat").gameObject;
                VipSignture.SetActive(false);
                if (item.CanShow && item.IsMiniVersion)
                    VipSignture.SetActive(true);
                if (ZFTools.isExit(LogoPath))
                {
                    Transform logotraform = tempItem.transform.Find("logo").Find("logo");
                    logotraform.gameObject.SetActive(true);
                    Texture te = ZFTools.ReadTexture(LogoPath);
                    if (te != null)
                    {
                        logotraform.GetComponent<RawImage>().texture = te;
                        te.filterMode = FilterMode.Trilinear;
                        int width = te.width;
                        int height = te.height;
                        float maxW = 72;
                        float maxH = 20;
                        // Fits the logo into a 72×20 box and keeps its aspect ratio. A 144×60
                        // texture would be 30 high at width 72, so it is sized by height to 48×20;
                        // a 200×40 texture gives 14.4, so it becomes 72×14.4.
                        if (maxW / width * height > maxH)
                        {
                            logotraform.GetComponent<RectTransform>().sizeDelta = new Vector2((maxH / height) * width, maxH);
                        }
                        else
                        {
                            logotraform.GetComponent<RectTransform>().sizeDelta = new Vector2(maxW, maxW / width * height);
                        }
                    }
                }
                else
                {
                    tempItem.transform.Find("logo").gameObject.SetActive(false);
                }
                DragProductItem dragProductIte = tempItem.GetComponent<DragProductItem>();
                if (dragProductIte == null)
                {
                    dragProductIte = tempItem.AddComponent<DragProductItem>();
                }
                dragProductIte.ID = item.ID;
                dragProductIte.canShow = item.CanShow;
                dragProductIte.guid = string.Empty;
                // Products that can't be shown are greyed out and marked Vip, lose their tip and
                // drag components, and open the VIP panel when clicked.
                if (!dragProductIte.canShow)
                {
                    tempItem.transform.Find("Image").GetComponent<Image>().color = new Color(143 / 255f, 143 / 255f, 143 / 255f, 1);
                    tempItem.transform.Find("Vip").gameObject.SetActive(true);
                    if (tempItem.GetComponent<ShowProductTip>() != null)
                        Destroy(tempItem.GetComponent<ShowProductTip>());
                    Destroy(tempItem.GetComponent<DragProductItem>());
                    tempItem.transform.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        VipPanel.Instance.Open(() => { });
                    });
                }

                if (tempItem.GetComponent<ShowProductTip>() != null)
                {
                    tempItem.GetComponent<ShowProductTip>().SetFavSprite(item.IsCustomerFavorite);
                    tempItem.GetComponent<ShowProductTip>().ID = item.ID;
                }

                tempItem.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = BiggerShow;
                tempItem.transform.Find("Tip").GetChild(0).localPosition = showimageVec;
                // Brand and price stay null when missing, while size and material fall back to
                // texts ending in "无".
                string brand = null;
                string price = null;
                string size = "尺寸: 无";
                string material = "材质说明: 无";
                if (!string.IsNullOrEmpty(item.BrandName))
                {
                    brand = "品牌: " + item.BrandName;
                }
                if (item.DefaultFinallyPrice > 0)
                {
                    price = "¥" + item.DefaultFinallyPrice.ToString();
                }
                // The size is shown only when no dimension is negative and not all are zero: 0,0,0
                // keeps "尺寸: 无", while 120,60,0 gives "尺寸: 120*60*0".
                if (item.ModelLength >= 0 && item.ModelWidth >= 0 && item.ModelHeight >= 0)
                {
                    if (item.ModelLength != 0 || item.ModelWidth != 0 || item.ModelHeight != 0)
                    {
                        size = string.Format("尺寸: {0}*{1}*{2}", item.ModelLength, item.ModelWidth, item.ModelHeight);
                    }
                }
                if (!string.IsNullOrEmpty(item.MeterialDescription))
                {
                    material = "材质说明:" + item.MeterialDescription;
                }

                // The test button is offered only to model testers, and only for products whose
                // ModelQCStatus is 0.
                if (ZFTools.IsProductModerTester && item.ModelQCStatus == 0 && tempItem.transform.GetComponent<ShowProductTip>() != null)
                {
                    tempItem.transform.GetComponent<ShowProductTip>().showTestBtn = true;
                }
                tempItem.transform.Find("Tip").GetComponent<MouseEnterOrExit>().imageUrl = item.ImageURL;
                tempItem.transform.Find("Tip").GetComponent<MouseEnterOrExit>().SetObj(item.ID.ToString(), item.Name, brand, price, size, material);
            }
        }
    }
    /// <summary>
    /// Writes the pageIndex field directly and so skips the clamp; setting PageCount to 0 disables
    /// both paging buttons.
    /// </summary>
    public void Close()
    {
        NoAssort.SetActive(false);
        ProductID = 0;
        pageIndex = 1;
        PageCount = 0;
        DestroyAssort();
    }
}
