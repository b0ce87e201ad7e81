/*
 * Shows one product fetched by ID and adds it to the selected client's quotation draft file.
 * InitItemData resets the view, stores the ID and requests the details. DetailCallBack fills the
 * name, brand, specification dropdown, price and image once a reply holds that ID. The client is
 * kept as JSON in ZFTools' single-item store and is read afresh on every use. AddToWishList merges
 * the product into the draft, and RefreshOrderNumber totals the draft's counts onto the catalogue
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A catalogue product's details outside the designer: picture, brand, price per specification,
/// and "add to the wish list" of the chosen client. The wish list is the client's single-item
/// quotation draft, ZFTools.GeneralPath/&lt;client GUID&gt;.txt, that QuotationOrderPanel opens.
/// </summary>
public class SingleDetailItem : UIView
{
    public RawImage productImage;
    public Text nameText;
    public Text brandText;
    public Text priceText;
    public Text clientText;
    public Dropdown specDrop;
    public InputField countInput;
    public Button addBtn;
    public Button closeBtn;
    ServiceResponseProductData product;
    string productID;

    public override void Init()
    {
        closeBtn.onClick.AddListener(Close);
        addBtn.onClick.AddListener(AddToWishList);
        specDrop.onValueChanged.AddListener(n => ShowPrice());
        // Resetting here clears whatever values the prefab's fields held before the first product
        // is shown.
        ResetProductInfo();
    }

    public void InitItemData(string id)
    {
        // Resetting stops a pending image load and drops the previous product; DetailCallBack
        // later ignores replies that lack productID.
        ResetProductInfo();
        productID = id;
        PCController.pcController.GetProductDetailController(new List<string> { id }, DetailCallBack);
    }

    public override void Open()
    {
        base.Open();
        transform.SetAsLastSibling();
        ClientsResponseData client = Client;
        // Shows the client from the store, or a prompt when none is stored.
        clientText.text = client == null ? "请选择客户" : client.Name;
    }

    void DetailCallBack(bool state, GetProductDetailsResponseData data)
    {
        // this == null becomes true once the Unity object is destroyed, so a reply that arrives
        // after the panel is gone is dropped.
        if (this == null || !state || data == null || !data.IsOperationSuccess || data.Result == null || data.Result.Products == null)
        {
            return;
        }
        // IDs are compared as text because productID is stored as a string.
        ServiceResponseProductData found = data.Result.Products.Find(p => p.ID.ToString() == productID);
        if (found == null)
        {
            return;
        }
        product = found;
        nameText.text = string.Format("[{0}]{1}", product.ID, product.Name);
        brandText.text = product.BrandName;
        specDrop.ClearOptions();
        List<string> specs = new List<string>();
        int selected = 0;
        if (product.Prices != null)
        {
            for (int i = 0; i < product.Prices.Count; i++)
            {
                // Dropdown index i matches Prices[i], and SelectedPrice relies on that; a price
                // without a description shows the product's default specification.
                specs.Add(string.IsNullOrEmpty(product.Prices[i].Description) ? product.DefaultSpecification : product.Prices[i].Description);
                // Preselects the default price, falling back to index 0 when no price matches.
                if (product.Prices[i].ID == product.DefaultPriceID)
                {
                    selected = i;
                }
            }
        }
        specDrop.AddOptions(specs);
        specDrop.value = selected;
        // ShowPrice is called directly so the price appears even when the selected index does not
        // change.
        ShowPrice();
        string url = !string.IsNullOrEmpty(product.MiddleImageURL) ? product.MiddleImageURL : product.ImageURL;
        // Coroutines cannot start on an inactive object, so a hidden panel skips the image; the
        // middle image is preferred over ImageURL.
        if (!string.IsNullOrEmpty(url) && gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadImage(url));
        }
    }

    ServiceResponseProductPriceData SelectedPrice
    {
        get
        {
            if (product == null || product.Prices == null || product.Prices.Count == 0)
            {
                return null;
            }
            // The clamp keeps the index inside Prices; for example, value 3 with two prices reads
            // Prices[1].
            return product.Prices[Mathf.Clamp(specDrop.value, 0, product.Prices.Count - 1)];
        }
    }

    void ShowPrice()
    {
        ServiceResponseProductPriceData price = SelectedPrice;
        // Without prices the product's default final price is shown, and without a product 0 is
        // shown; for example, 12.5 displays as ￥12.50.
        double value = price != null ? price.FinallyPrice : (product != null ? product.DefaultFinallyPrice : 0);
        priceText.text = string.Format("￥{0:F2}", value);
    }

    IEnumerator LoadImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On error the texture is left unchanged; ResetProductInfo stops this coroutine, so an
        // earlier product's picture cannot arrive late.
        if (string.IsNullOrEmpty(www.error) && productImage != null)
        {
            productImage.texture = www.texture;
        }
    }

    static ClientsResponseData Client
    {
        get
        {
            // The client is deserialized on every access, so a client chosen elsewhere is picked
            // up; an empty store means no client.
            string json = ZFTools.GetSingleItemClientJsonStr();
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<ClientsResponseData>(json);
        }
    }

    /// <summary>
    /// The client the single-item quotation is made for.
    /// </summary>
    public void SelecCallBack(ClientsResponseData data)
    {
        if (data == null)
        {
            return;
        }
        // Storing the client lets Client and later opens of this panel see the choice.
        ZFTools.SetSingleItemClientJsonStr(JsonConvert.SerializeObject(data));
        clientText.text = data.Name;
        // The order count now follows the new client's draft.
        RefreshOrderNumber();
    }

    public void ResetProductInfo()
    {
        StopAllCoroutines();
        product = null;
        productID = null;
        nameText.text = string.Empty;
        brandText.text = string.Empty;
        priceText.text = string.Empty;
        productImage.texture = null;
        specDrop.ClearOptions();
        // The quantity starts at 1 for each product.
        countInput.text = "1";
    }

    static string DraftPath(ClientsResponseData client)
    {
        // There is one draft file per client GUID under GeneralPath.
        return ZFTools.GeneralPath + "/" + client.GUID + ".txt";
    }

    /// <summary>
    /// Adds the product at the chosen specification to the client's draft; the same product and
    /// price again adds to its count.
    /// </summary>
    void AddToWishList()
    {
        ClientsResponseData client = Client;
        // Without a client GUID there is no draft path to write.
        if (client == null || string.IsNullOrEmpty(client.GUID))
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("请先选择客户", 2.5f);
            return;
        }
        int count;
        // Rejected when no product is loaded or the count is not a whole number of at least 1,
        // such as "0", "1.5" or an empty field.
        if (product == null || !int.TryParse(countInput.text, out count) || count < 1)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("请填写正确的数量", 2.5f);
            return;
        }
        ServiceResponseProductPriceData price = SelectedPrice;
        // Without prices, the product's default price ID and final price are used; product ID plus
        // price ID identifies a draft entry.
        string priceID = price != null ? price.ID.ToString() : product.DefaultPriceID.ToString();
        double value = price != null ? price.FinallyPrice : product.DefaultFinallyPrice;
        string path = DraftPath(client);
        // A missing file starts an empty draft; an existing file is read as UTF-8 and may lack
        // info.
        WriteData draft = File.Exists(path) ? JsonMapper.ToObject<WriteData>(File.ReadAllText(path, System.Text.Encoding.UTF8)) : new WriteData();
        if (draft.info == null)
        {
            draft.info = new List<DetailsInfo>();
        }
        // Example: adding 2 of a product already listed with 3 at the same price ID gives one
        // entry of 5, while another specification adds a new entry.
        DetailsInfo line = draft.info.Find(i => i.ID == product.ID.ToString() && i.PriceID == priceID);
        if (line != null)
        {
            line.count += count;
        }
        else
        {
            // A new entry's price and modifyPrice both start at the chosen final price.
            draft.info.Add(new DetailsInfo
            {
                ID = product.ID.ToString(),
                Name = product.Name,
                GuiGe = price != null ? price.Description : product.DefaultSpecification,
                imageurl = !string.IsNullOrEmpty(product.SmallImageURL) ? product.SmallImageURL : product.ImageURL,
                count = count,
                unit = product.Unit,
                price = value,
                modifyPrice = value,
                Description = price != null ? price.MaterialDescription : product.MeterialDescription,
                RoomGUID = string.Empty,
                PriceID = priceID
            });
        }
        // An empty disCount is set to "-1" before saving; an existing value is kept.
        if (string.IsNullOrEmpty(draft.disCount))
        {
            draft.disCount = "-1";
        }
        // Creates GeneralPath when it is absent, so the first write can succeed.
        Directory.CreateDirectory(ZFTools.GeneralPath);
        File.WriteAllText(path, JsonMapper.ToJson(draft), System.Text.Encoding.UTF8);
        AlertGlobalTipPanel.Instance.ShowTipsMessgae("已加入意向框", 1.5f);
        RefreshOrderNumber();
    }

    /// <summary>
    /// The catalogue's order button shows how many products the client's draft holds.
    /// </summary>
    void RefreshOrderNumber()
    {
        ClientsResponseData client = Client;
        int total = 0;
        if (client != null && File.Exists(DraftPath(client)))
        {
            WriteData draft = JsonMapper.ToObject<WriteData>(File.ReadAllText(DraftPath(client), System.Text.Encoding.UTF8));
            if (draft.info != null)
            {
                foreach (DetailsInfo info in draft.info)
                    total += info.count;
            }
        }
        // The total counts units, not entries: entries of 5 and 2 show 7, and a total of 0 shows
        // nothing and disables the button.
        ShowSingleProduct catalogue = UIManger.Instance.OpenPanel<ShowSingleProduct>();
        catalogue.orderNumberText.text = total > 0 ? total.ToString() : string.Empty;
        catalogue.orderBtn.interactable = total > 0;
    }
}
