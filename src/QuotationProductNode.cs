/*
 * Setting SortData rebuilds one row per product from rowTemplate, so _writeData and tempOrders
 * must be set before it, since BuildRows reads them. Each row starts from the product's count (at
 * least 1) and price; a matching draft entry replaces them only when tempOrders is null. A row
 * edit updates that row's price or count and the group total, then reports the difference. The
 * getters export the rows in display order in three shapes: DetailsData, TempNode and DetailsInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One group (a room, or the wish list) of a quotation: a row per product with unit price and
/// count that can be edited, and the group's total. Edits report the change of total through
/// CallBack; a row's delete button reports "productID_priceID" through DeleteCallBack. A saved
/// draft (_writeData) supplies edited prices and counts for rows it holds.
/// </summary>
public class QuotationProductNode : MonoBehaviour
{
    public GameObject item;
    public Text title;
    public Text totalText;
    public Transform content;
    public GameObject rowTemplate;
    public string solutionGUID;
    public OrdersData tempOrders;
    public WriteData _writeData;
    public event Action<string> DeleteCallBack;
    public event Action<double> CallBack;

    /// <summary>
    /// The row's editable count and price live here; product.price keeps the list price for
    /// comparison.
    /// </summary>
    class Row
    {
        public PrintDataproductlist product;
        public GameObject go;
        public RawImage image;
        public InputField priceInput;
        public InputField countInput;
        public Text totalText;
        public Button deleteBtn;
        public int count;
        public double price;
        public double Total { get { return price * count; } }
    }

    /// <summary>
    /// Order of display; a row's index becomes Sort in Details and Number in TempData.
    /// </summary>
    readonly List<Row> rows = new List<Row>();
    List<PrintDataproductlist> sortData;
    bool editorState;
    string totalContent;

    public List<PrintDataproductlist> SortData
    {
        get { return sortData; }
        set
        {
            // Null becomes an empty list, so BuildRows and Delete always have a list to work on.
            sortData = value ?? new List<PrintDataproductlist>();
            BuildRows();
        }
    }

    public bool EditorState
    {
        get { return editorState; }
        set
        {
            // Applies only to rows that exist now; BuildRows re-applies the stored state to new
            // rows when it finishes.
            editorState = value;
            foreach (Row row in rows)
            {
                row.priceInput.interactable = value;
                row.countInput.interactable = value;
                row.deleteBtn.gameObject.SetActive(value);
            }
        }
    }

    public string TotalContent
    {
        get { return totalContent; }
        set
        {
            totalContent = value;
            // The value is stored as given and shown with the ￥ sign; callers pass a string
            // already formatted.
            totalText.text = string.Format("￥{0}", value);
        }
    }

    public double TotalCount
    {
        get
        {
            // Sums edited price × count: rows of 12.50×2 and 30×1 give 55.
            double total = 0;
            foreach (Row row in rows) total += row.Total;
            return total;
        }
    }

    public int NumberCount
    {
        get
        {
            int n = 0;
            foreach (Row row in rows) n += row.count;
            return n;
        }
    }

    public double TotalOriginalAmount
    {
        get
        {
            double total = 0;
            // Uses the list price rather than the edited one, so the two totals differ by the
            // edits.
            foreach (Row row in rows) total += row.product.price * row.count;
            return total;
        }
    }

    public List<DetailsData> Details
    {
        get
        {
            List<DetailsData> list = new List<DetailsData>();
            for (int i = 0; i < rows.Count; i++)
            {
                PrintDataproductlist p = rows[i].product;
                int id, priceID;
                // An ID or PriceID that is not a number leaves 0.
                int.TryParse(p.ID, out id);
                int.TryParse(p.PriceID, out priceID);
                list.Add(new DetailsData
                {
                    ProductID = id,
                    PriceID = priceID,
                    ProductName = p.Name,
                    ProductSpecification = p.GuiGe,
                    ProductMaterialDescription = p.MaterialDescription,
                    ProductUnit = p.unit,
                    ProductCount = rows[i].count,
                    Price = p.price,
                    ModifiedPrice = rows[i].price,
                    FormulaModifiledAmount = rows[i].Total,
                    ProductImageUrl = p.imageurl,
                    ImageKey = string.IsNullOrEmpty(p.imageurl) ? string.Empty : System.IO.Path.GetFileNameWithoutExtension(p.imageurl),
                    RoomGUID = p.RoomGUID,
                    RoomName = p.RoomName,
                    SolutionGUID = solutionGUID,
                    Sort = i
                });
            }
            return list;
        }
    }

    public List<TempNode> TempData
    {
        get
        {
            List<TempNode> list = new List<TempNode>();
            for (int i = 0; i < rows.Count; i++)
            {
                PrintDataproductlist p = rows[i].product;
                list.Add(new TempNode
                {
                    ID = p.ID,
                    Name = p.Name,
                    Size = p.GuiGe,
                    texture = rows[i].image.texture as Texture2D,
                    Unit = p.unit,
                    Number = (i + 1).ToString(),
                    Price = p.price.ToString("F2"),
                    modifyPrice = rows[i].price.ToString("F2"),
                    Count = rows[i].count.ToString(),
                    Description = p.MaterialDescription
                });
            }
            return list;
        }
    }

    public List<DetailsInfo> WriteData
    {
        get
        {
            List<DetailsInfo> list = new List<DetailsInfo>();
            foreach (Row row in rows)
            {
                PrintDataproductlist p = row.product;
                list.Add(new DetailsInfo
                {
                    ID = p.ID,
                    Name = p.Name,
                    GuiGe = p.GuiGe,
                    imageurl = p.imageurl,
                    count = row.count,
                    unit = p.unit,
                    price = p.price,
                    modifyPrice = row.price,
                    Description = p.MaterialDescription,
                    RoomGUID = p.RoomGUID,
                    PriceID = p.PriceID
                });
            }
            return list;
        }
    }

    void BuildRows()
    {
        foreach (Row row in rows) Destroy(row.go);
        rows.Clear();
        rowTemplate.SetActive(false);
        foreach (PrintDataproductlist p in sortData)
        {
            // A product count of 0 or less still shows as 1.
            Row row = new Row { product = p, count = Mathf.Max(1, p.count), price = p.price };
            DetailsInfo saved = Saved(p);
            // A saved draft overrides count and price only when no order is shown.
            if (saved != null && tempOrders == null)
            {
                row.count = Mathf.Max(1, saved.count);
                row.price = saved.modifyPrice;
            }
            row.go = Instantiate(rowTemplate, content);
            row.go.SetActive(true);
            Transform t = row.go.transform;
            t.Find("Name").GetComponent<Text>().text = p.Name;
            t.Find("GuiGe").GetComponent<Text>().text = p.GuiGe;
            t.Find("Unit").GetComponent<Text>().text = p.unit;
            row.image = t.Find("Image").GetComponent<RawImage>();
            row.priceInput = t.Find("Price").GetComponent<InputField>();
            row.countInput = t.Find("Count").GetComponent<InputField>();
            row.totalText = t.Find("Total").GetComponent<Text>();
            row.deleteBtn = t.Find("Delete").GetComponent<Button>();
            row.priceInput.text = row.price.ToString("F2");
            row.countInput.text = row.count.ToString();
            row.totalText.text = row.Total.ToString("F2");
            Row r = row;
            row.priceInput.onEndEdit.AddListener(s => Edit(r, s, null));
            row.countInput.onEndEdit.AddListener(s => Edit(r, null, s));
            row.deleteBtn.onClick.AddListener(() => Delete(r));
            // Coroutines need an active object; a group built while inactive shows rows without
            // images.
            if (!string.IsNullOrEmpty(p.imageurl) && gameObject.activeInHierarchy)
            {
                StartCoroutine(LoadImage(p.imageurl, row.image));
            }
            rows.Add(row);
        }
        // Applies the current edit state to the rows just built.
        EditorState = editorState;
    }

    DetailsInfo Saved(PrintDataproductlist p)
    {
        if (_writeData == null || _writeData.info == null)
        {
            return null;
        }
        // Matches on ID, PriceID and RoomGUID with null taken as empty, so one product in two
        // rooms keeps two separate draft entries.
        return _writeData.info.Find(i => i.ID == p.ID && i.PriceID == p.PriceID && (i.RoomGUID ?? string.Empty) == (p.RoomGUID ?? string.Empty));
    }

    /// <summary>
    /// A price below 0 or a count below 1 is not taken; the field shows the value kept.
    /// </summary>
    void Edit(Row row, string price, string count)
    {
        // Kept to report only the change: 12.50×2 edited to a count of 3 reports +12.50.
        double before = row.Total;
        double newPrice;
        int newCount;
        if (price != null && double.TryParse(price, out newPrice) && newPrice >= 0)
        {
            row.price = newPrice;
        }
        if (count != null && int.TryParse(count, out newCount) && newCount >= 1)
        {
            row.count = newCount;
        }
        // Fields are rewritten even when input is rejected, so "-5" in the price field reverts to
        // the kept price.
        row.priceInput.text = row.price.ToString("F2");
        row.countInput.text = row.count.ToString();
        row.totalText.text = row.Total.ToString("F2");
        TotalContent = TotalCount.ToString("F2");
        // No event is raised when the row total is unchanged.
        if (row.Total != before && CallBack != null)
        {
            CallBack(row.Total - before);
        }
    }

    /// <summary>
    /// The row leaves this group first, so the draft written by the listener no longer holds it.
    /// </summary>
    void Delete(Row row)
    {
        rows.Remove(row);
        // Also removed from sortData, so SortData read later no longer holds it. Delete raises no
        // CallBack, only the key of the deleted row.
        sortData.Remove(row.product);
        Destroy(row.go);
        TotalContent = TotalCount.ToString("F2");
        if (DeleteCallBack != null)
        {
            DeleteCallBack(row.product.ID + "_" + row.product.PriceID);
        }
    }

    IEnumerator LoadImage(string url, RawImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a load error the image stays empty; the null check covers a row destroyed while
        // loading.
        if (string.IsNullOrEmpty(www.error) && image != null)
        {
            image.texture = www.texture;
        }
    }
}
