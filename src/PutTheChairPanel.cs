/*
 * Init sets the defaults and wires the buttons. SetSize stores the table and parses its size, so
 * it has to run before Open, which uses that table to ask the server for recommended products.
 * RecommedCallBack stores the reply's products in the local database and adds one button per
 * product that fills the chair ID field. Sure checks the inputs, packs them with the table's GUID,
 * ID and size into a HouseProAround, closes the panel and passes the JSON of that object to the
 * scene.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chairs around a table: the chair (picked from the products recommended for the table, or typed
/// by ID), how many a side, the sides (top, bottom, left, right = 1..4), the gap between chairs
/// and between table and chairs, in millimetres. Confirm sends them to the scene (fnCreateAround).
/// </summary>
public class PutTheChairPanel : UIBase
{
    public Text sizeText;
    public InputField chairIdInput;
    public InputField countInput;
    public InputField spaceInput;
    public InputField tableSpaceInput;
    public Toggle topTog, bottomTog, leftTog, rightTog;
    public Transform chairParent;
    public GameObject chairTemplate;
    public Button sureBtn;
    public Button closeBtn;
    /// <summary>
    /// Set only by SetSize and null until then. Without it, Open asks for no recommendations and
    /// Sure refuses to confirm.
    /// </summary>
    RoomProductDto table;
    /// <summary>
    /// Whole millimetres parsed from the table's realSize, truncated: "1600.5_900_750" gives 1600
    /// and 900.
    /// </summary>
    int length, width;
    /// <summary>
    /// Buttons from the last recommendation; each Open destroys them before asking again.
    /// </summary>
    readonly List<GameObject> chairItems = new List<GameObject>();

    public override void Init()
    {
        // Defaults: two chairs on each side, 100 mm gaps, on the top and bottom sides.
        countInput.text = "2";
        spaceInput.text = "100";
        tableSpaceInput.text = "100";
        topTog.isOn = true;
        bottomTog.isOn = true;
        sureBtn.onClick.AddListener(Sure);
        closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// The selected table; its realSize is "length_width_height" in millimetres.
    /// </summary>
    public void SetSize(RoomProductDto product)
    {
        table = product;
        // Reset first, so a table without realSize shows 0×0 instead of the previous table's size.
        length = width = 0;
        if (product != null && !string.IsNullOrEmpty(product.realSize))
        {
            string[] size = product.realSize.Split('_');
            length = (int)System.Convert.ToDouble(size[0]);
            width = size.Length > 1 ? (int)System.Convert.ToDouble(size[1]) : 0;
        }
        sizeText.text = string.Format("{0}×{1}", length, width);
    }

    public override void Open(string str)
    {
        base.Open(str);
        transform.SetAsLastSibling();
        foreach (GameObject go in chairItems)
        {
            Destroy(go);
        }
        chairItems.Clear();
        // The template stays hidden; only its clones are shown as chair buttons.
        chairTemplate.SetActive(false);
        int tableID;
        // productID is a string; with no table or a non-numeric ID no request is made and the list
        // stays empty.
        if (table != null && int.TryParse(table.productID, out tableID))
        {
            PCController.pcController.GetRecommedProducts(ZFTools.GetCustomerID(), tableID, 1, RecommedCallBack);
        }
    }

    void RecommedCallBack(bool state, GetRecommedProductResulstData data)
    {
        // A failed reply, or one that arrives after the panel was closed, adds nothing.
        if (!state || data == null || !data.IsOperationSuccess || data.Result == null || !gameObject.activeSelf)
        {
            return;
        }
        // Stored like any catalogue product, so the scene finds the chair when it builds the set.
        PCDatabase.pcDatabase.insertProductByServiceResponseDatas(data.Result.Products, false);
        foreach (ServiceResponseProductData product in data.Result.Products)
        {
            GameObject item = Instantiate(chairTemplate, chairParent);
            item.name = product.ID.ToString();
            item.SetActive(true);
            item.GetComponentInChildren<Text>().text = product.Name;
            string id = product.ID.ToString();
            // Each button's listener captures the ID of its own product.
            item.GetComponent<Button>().onClick.AddListener(() => chairIdInput.text = id);
            chairItems.Add(item);
        }
        // The first recommendation is filled in only when no ID is typed yet, so a typed ID is
        // kept.
        if (string.IsNullOrEmpty(chairIdInput.text) && data.Result.Products.Count > 0)
        {
            chairIdInput.text = data.Result.Products[0].ID.ToString();
        }
    }

    void Sure()
    {
        int count;
        double space, tableSpace;
        List<string> sides = new List<string>();
        // Sides are joined in the order top, bottom, left, right: top and left ticked gives "1,3".
        if (topTog.isOn) sides.Add("1");
        if (bottomTog.isOn) sides.Add("2");
        if (leftTog.isOn) sides.Add("3");
        if (rightTog.isOn) sides.Add("4");
        // Any missing or invalid value shows the tip and leaves the panel open with its inputs.
        if (table == null || string.IsNullOrEmpty(chairIdInput.text) || !int.TryParse(countInput.text, out count) || count < 1
            || !double.TryParse(spaceInput.text, out space) || space < 0 || !double.TryParse(tableSpaceInput.text, out tableSpace) || tableSpace < 0
            || sides.Count == 0)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("请选择椅子、方向并填写数量和间距", 2.5f);
            return;
        }
        HouseProAround around = new HouseProAround
        {
            MainProductGUID = table.gUID,
            MainProductID = table.productID,
            MainProLength = length,
            MainProWidth = width,
            MainProSpace = tableSpace,
            AroundProID = chairIdInput.text,
            AroundProNum = count,
            AroundProSpace = space,
            AroundType = string.Join(",", sides.ToArray())
        };
        // The panel closes before the scene builds the set.
        Close();
        CUserInterface.userInterface.fnCreateAround(JsonMapper.ToJson(around));
    }
}
