/*
 * Shows an editable quotation sheet as a Unity panel. The sheet holds products grouped into room
 * nodes, a running total with an optional discount, a deposit and balance split, and seller and
 * client details. The sheet can be generated on the server, sent by email as a spreadsheet, or
 * exported to PDF. Open() loads a single-item draft file, while Open(OrdersData) loads either the
 * product JSON in JsonValue or an existing order; each path fills returnData, groups the products
 * into dic by RoomGUID, and lets Init give each group a QuotationProductNode whose totals feed
 * TotalCount. Discount, deposit and item edits are saved as local JSON drafts keyed by the
 * solution GUID or the single-item client GUID. isCrateOrder permits email export only after a
 * successful generation, and any later change clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class QuotationOrderPanel : MonoBehaviour
{
    static QuotationOrderPanel instance;

    /// <summary>
    /// On first access this instantiates the prefab at "PC/3D/QuotationOrder", takes its
    /// QuotationOrderPanel component and marks it to survive scene loads. Every later access
    /// returns that same component.
    /// </summary>
    public static QuotationOrderPanel Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate<GameObject>(Resources.Load<GameObject>("PC/3D/QuotationOrder"));
                instance = go.GetComponent<QuotationOrderPanel>();
                DontDestroyOnLoad(instance);
            }
            return QuotationOrderPanel.instance;
        }
    }

    public Texture2D texture;
    public InputField companyInput;
    public InputField userName;
    public InputField userNumber;
    public InputField clientName;
    public InputField clientContactName;
    public InputField clientNumber;
    public Button closeBtn;
    public Button editorBtn;
    public Button completeBtn;
    public Button shareBtn;
    public Button geneQuoSheetBtn;
    public Button exportExcel;
    public Button exportPdf;
    public Button sureExportBtn;
    public Text amountTitleTxt;
    public Text amountText;

    public Text depositText;

    public Text balanceText;
    public Button disBtn;
    public GameObject disGameObject;
    public Text showCount;
    public InputField DepositInputText;
    public Text BalancePerText;
    public InputField disInput;
    public Button savaeDisBtn;

    public GameObject expandGame;
    public Transform content;

    public GameObject exportGame;
    public Button closeExprotGameBtn;
    public InputField emailInput;

    public GameObject productContainer;
    public Transform containerTransform;

    /// <summary>
    /// Holds the JSON of a returnPrintData. While it is non-empty, Open(OrdersData) reads products
    /// from it instead of from the order. DeleteBack re-serializes it after removing a product.
    /// </summary>
    public string JsonValue;
    //生成项目
    public int ItemID = 1;

    private ScrollRect rect;
    private string path;

    //意向框暂存
    private int tempIndex;

    //未生成报价单就进行导出
    private bool isCrateOrder = false;

    /// <summary>
    /// Set by the parameterless Open(). It makes generation send no cover image, routes saves to
    /// singlePath, and makes DeleteBack rebuild through Open().
    /// </summary>
    bool isSingleItem = false;

    private List<QuotationProductNode> productNode;
    private returnPrintData returnData;
    /// <summary>
    /// Product groups keyed by RoomGUID or by "ItemN". showData keeps the keys in enumeration order
    /// so Init can match groups to nodes by position.
    /// </summary>
    private Dictionary<string, List<PrintDataproductlist>> dic;
    private List<string> showData;
    private WriteData _writeData;
    private ClientsResponseData clientData;
    private MutilDeviceLoginReponseResultData userData;
    private GetCustomerInfoReponseData CusData;
    /// <summary>
    /// GUID of the most recent save request built by GetData. When not viewing an existing order,
    /// email export uses it.
    /// </summary>
    private string tempGUID = string.Empty;

    private OrdersData orderItem
    {
        get;
        set;
    }

    /// <summary>
    /// Default factor placed in the discount input when no discount has been chosen.
    /// </summary>
    private double discount = 0.3;
    /// <summary>
    /// -1 means no discount is set. Any other value is a factor that multiplies the displayed
    /// total, the deposit and the final amount.
    /// </summary>
    private double tempDiscount = -1;
    private double totalCount;
    /// <summary>
    /// The setter clamps negatives to 0, stores the undiscounted total, shows the discounted price
    /// and refreshes the deposit. For example, a total of 1000 with tempDiscount 0.8 shows ￥800.00,
    /// and the title gets the red tip from DisTipsMessage. Because "TotalCount += x" goes through
    /// this setter, each node added refreshes the display.
    /// </summary>
    public double TotalCount
    {
        get { return totalCount; }
        private set
        {
            if (value <= 0)
            {
                value = 0;
            }
            totalCount = value;
            string msg;
            double price = 0;
            // A factor of exactly 1 is treated like "no discount", so no tip is shown.
            if (tempDiscount ==-1 || tempDiscount == 1)
            {
                price = value;
                msg = string.Empty;
            }
            else {
                price = value * tempDiscount;
                msg= string.Format("<color=red>{0}</color>",DisTipsMessage);
            }
            amountTitleTxt.text = string.Format("订单总价{0}:",msg);
            amountText.text = string.Format("<color=red>￥{0:F2}</color>", price);
            SetDeposit();
        }
    }

    /// <summary>
    /// Reads the deposit percent from its input, clamps it to 0..100, writes it back and sets the
    /// balance percent to the remainder. Both amounts come from the discounted total. For example,
    /// a total of 1000 with discount 0.8 and a 30% deposit gives a deposit of ￥240.00 and a balance
    /// of ￥560.00.
    /// </summary>
    public void SetDeposit()
    {
        int dep = 30;
        // When parsing fails, TryParse sets dep to 0, so an empty or non-numeric entry ends up as
        // a 0% deposit rather than 30.
        int.TryParse(DepositInputText.text, out dep);
        dep = dep < 0 ? 0 : dep > 100 ? 100 : dep;
        DepositInputText.text = dep.ToString();
        BalancePerText.text= (100-dep).ToString();
        float value = dep * 0.01f;
        string depositstr, balancestr;
        double totalValue = TotalCount;
        // The -1 "no discount" marker fails this range test, so the total is used as is.
        if (tempDiscount > 0 && tempDiscount <= 1)
        {
            totalValue *= tempDiscount;
        }
        depositstr = string.Format("<color=red>￥{0:F2}</color>", totalValue * value);
        depositText.text = depositstr;
        balancestr = string.Format("<color=red>￥{0:F2}</color>", totalValue * (1 - value));
        balanceText.text = balancestr;
    }

    bool editorState;
    /// <summary>
    /// 是否编辑状态
    /// </summary>
    public bool EditorState
    {
        get { return editorState; }
        set
        {
            if (productNode != null && productNode.Count > 0)
            {
                for (int i = 0; i < productNode.Count; i++)
                {
                    if (productNode[i].item.activeSelf)
                    {
                        productNode[i].EditorState = value;
                    }
                }
            }
            editorBtn.gameObject.SetActive(!value);
            completeBtn.gameObject.SetActive(value);
            shareBtn.gameObject.SetActive(!value);
            ClientInfoState(value);
            editorState = value;
        }
    }

    //查看状态
    bool mineState;
    /// <summary>
    /// 是否查看状态
    /// </summary>
    public bool MineState
    {
        get { return mineState; }
        private set
        {
            if (value)
            {
                editorBtn.gameObject.SetActive(false);
                completeBtn.gameObject.SetActive(false);
                shareBtn.gameObject.SetActive(true);
            }
            else
            {
                editorBtn.gameObject.SetActive(false);
                completeBtn.gameObject.SetActive(true);
                shareBtn.gameObject.SetActive(false);
                
            }
            mineState = value;
        }
    }

    /// <summary>
    /// Only the client name is required. When it is empty, Verify shows a tip for 2.5 seconds and
    /// submission is refused.
    /// </summary>
    bool CanSubmitState
    {
        get
        {
            if (Verify(clientName.text, "请输入客户名称"))
            {
                return true;
            }
            return false;
        }
    }
    bool Verify(string value,string tips)
    {
        if (string.IsNullOrEmpty(value))
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(tips,2.5f);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Caches the scroll view, creates the grouping and draft containers, hides the discount, share
    /// and export sub-panels, and wires every button and input.
    /// </summary>
    private void Awake()
    {
        rect = transform.GetComponentInChildren<ScrollRect>();
        rect.scrollSensitivity = 6;
        returnData = new returnPrintData();
        tempDiscount = -1;
        disGameObject.SetActive(false);
        dic = new Dictionary<string, List<PrintDataproductlist>>();
        showData = new List<string>();
        _writeData = new WriteData();
        shareBtn.gameObject.SetActive(false);
        expandGame.SetActive(false);
        exportGame.SetActive(false);
        path = ZFTools.GeneralPath;

        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });

        // Leaves edit mode and saves the draft only when a client name is present. The saved
        // changes mean the server copy is stale, so export is blocked until the sheet is generated
        // again.
        completeBtn.onClick.AddListener(() =>
        {
            if (CanSubmitState)
            {
                EditorState = false;
                WriteSaveData();
                isCrateOrder = false;
            }
        });

        editorBtn.onClick.AddListener(() =>
        {
            EditorState = !EditorState;
            if (expandGame.activeSelf)
            {
                expandGame.SetActive(false);
            }
        });

        shareBtn.onClick.AddListener(() =>
        {
            expandGame.SetActive(!expandGame.activeSelf);
        });

        //生成报价单
        geneQuoSheetBtn.onClick.AddListener(() =>
        {
            expandGame.SetActive(false);

            List<string> list = new List<string>();
            if (!isSingleItem)
            {
                list.Add(returnData.ImageUrl);
            }
            ZFTools.OpenLoadingPanel("正在生成报价单");
            PCController.pcController.personSaveQuotationOrder2V(GetData, list, CallBack);
        });

        //导出Excel
        exportExcel.onClick.AddListener(() =>
        {
            expandGame.SetActive(false);
            // Export needs a server-side order, so until generation has succeeded only an alert is
            // shown.
            if (isCrateOrder)
            {
                exportGame.SetActive(true);
            }
            else
            {
                GlobalAlterPanel.Instance.Open("请先生成报价单在导出", string.Empty, "确定", string.Empty, (bool a) =>
                {

                });
            }
        });

        //导出PDF
        exportPdf.onClick.AddListener(() =>
        {
            // Hands the PDF exporter a snapshot of the sheet as it is currently shown on screen.
            SelectPicturePanel.Instance.SavePdf(ReturnExprotData);
        });
        closeExprotGameBtn.onClick.AddListener(() =>
        {
            exportGame.SetActive(false);
        });
        //确定导出
        sureExportBtn.onClick.AddListener(() =>
        {
            // The address must be non-empty and pass ZFTools' format check. The order GUID comes
            // from the viewed order, or else from the last generation. If neither exists, the
            // dialog closes and nothing is sent.
            if (!string.IsNullOrEmpty(emailInput.text) && ZFTools.IsCorrectEmialAddress(emailInput.text))
            {
                exportGame.SetActive(false);
                string GUID = MineState?orderItem.GUID:tempGUID;
                if (!string.IsNullOrEmpty(GUID))
                {
                    PCController.pcController.personExportOrder(GUID, emailInput.text, ExportCallBack);
                }
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("请输入正确的邮箱地址", 2.5f);
            }
        });

        // Toggles the discount dialog, shows the undiscounted total, and fills the input with the
        // current factor or the default 0.3.
        disBtn.onClick.AddListener(() =>
        {
            disGameObject.SetActive(!disGameObject.activeSelf);
            showCount.text = string.Format("总价：  {0:F2}",TotalCount);

            if (tempDiscount != -1)
            {
                disInput.text = tempDiscount.ToString();
            }
            else
            {
                disInput.text = string.Format("{0}",discount);
            }
        });

        // A number between 0.1 and 1 is kept. Any other number resets the text to 0.3 with a tip.
        // Text that is not a number is left unchanged.
        disInput.onEndEdit.AddListener(n =>
        {
            double value;
            if (double.TryParse(n,out value))
            {
                if (value >= 0.1&& value <= 1d)
                {
                    disInput.text = n;
                }
                else
                {
                    disInput.text = "0.3";
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("请输入0.1~1之间的折扣数字", 2.5f);
                }
            }
        });

        // Stores the factor, then assigns TotalCount to itself so the setter redraws the amounts,
        // title and deposit with the new discount. The draft is saved and the sheet is marked as
        // needing regeneration.
        savaeDisBtn.onClick.AddListener(() =>
        {
            double value;
            if (double.TryParse(disInput.text, out value))
            {
                tempDiscount = value;
                TotalCount = totalCount;
                WriteSaveData();
                disGameObject.SetActive(false);
                isCrateOrder = false;
            }
            else
            {
                disInput.text = "0.3";
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("请输入0.1~1之间的折扣数字", 2.5f);
            }
        });

        // Re-clamps and redraws the deposit. Because the server copy no longer matches, export is
        // blocked until regeneration.
        DepositInputText.onEndEdit.AddListener(a =>
        {
            SetDeposit();
            isCrateOrder = false;
        });
    }
    /// <summary>
    /// Only data.IsOperationSuccess chooses between the success dialog and the error tip; the state
    /// flag is not read.
    /// </summary>
    private void ExportCallBack(bool state, defaultAddData data)
    {
        if (data.IsOperationSuccess)
        {
            GlobalAlterPanel.Instance.Open("已发送到您的邮箱", string.Empty, "确定", string.Empty, (bool a) =>
            {

            }); 
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage,2.5f);
        }
    }
    /// <summary>
    /// On success, sets isCrateOrder so Excel export becomes available; the generated order's GUID
    /// is already in tempGUID.
    /// </summary>
    private void CallBack(bool state,defaultAddData data)
    {
        // The loading panel opened by the generate button is closed on success and on failure.
        if (data.IsOperationSuccess)
        {
            ZFTools.CloseLoadingPanel();
            GlobalAlterPanel.Instance.Open("报价单生成成功", string.Empty, "确定", string.Empty, (bool a) =>
            {

            });
            isCrateOrder = true;
        }
        else
        {
            ZFTools.CloseLoadingPanel();
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage,2.5f);
        }
    }
    /// <summary>
    /// Parses the single-item client JSON on every read and returns its GUID, or null when parsing
    /// yields no object.
    /// </summary>
    private string ClientsResponseGUID
    {
        get
        {
            ClientsResponseData Data = LitJson.JsonMapper.ToObject<ClientsResponseData>(ZFTools.GetSingleItemClientJsonStr());
            if (Data != null)
            {
                return Data.GUID;
            }
            return null;
        }
    }

    /// <summary>
    /// Returns the text of the saved draft for the current single-item client. It returns empty
    /// when there is no client GUID or no file.
    /// </summary>
    public string ExitSingleItem
    {
        get
        {
            if (string.IsNullOrEmpty(ClientsResponseGUID))
            {
                return string.Empty;
            }
            if (File.Exists(SinglePathTxtPath))
            {
                return File.ReadAllText(SinglePathTxtPath, System.Text.Encoding.UTF8);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// 单品写入的路径
    /// </summary>
    public string SinglePathTxtPath
    {
        get
        {
            if (string.IsNullOrEmpty(ClientsResponseGUID))
            {
                return string.Empty;
            }
            return ZFTools.GeneralPath + "/" + ClientsResponseGUID + ".txt";
        }
    }
    string singlePath = string.Empty;
    /// <summary>
    /// 打开单品
    /// </summary>
    public void Open()
    {
        isSingleItem = true;
        MineState = false;
        disBtn.gameObject.SetActive(!MineState);
        ClientInfoState(!MineState);
        string Path = ExitSingleItem;

        clientData = LitJson.JsonMapper.ToObject<ClientsResponseData>(ZFTools.GetSingleItemClientJsonStr());
        userData = LitJson.JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(ZFTools.GetLoginD3UserDataJsonStr());
        InitClientInfo(userData.CompanyName, userData.NickName, userData.PhoneNumber, clientData.Name, clientData.ContactName, clientData.PhoneNumber);
        if (!string.IsNullOrEmpty(Path))
        {
            WriteData wdata = LitJson.JsonMapper.ToObject<WriteData>(Path);
            if (!string.IsNullOrEmpty(wdata.disCount))
            {
                // Drafts store the discount as text. AssemblyWriteData writes "-1" when no items
                // were saved, which parses back to the "no discount" marker.
                tempDiscount = double.Parse(wdata.disCount);
            }
            else
            {
                tempDiscount = -1;
            }
            singlePath = SinglePathTxtPath;

            base.gameObject.SetActive(true);
            exportGame.SetActive(false);
            expandGame.SetActive(false);
            DepositInputText.text = "30";
            BalancePerText.text = "70";
            returnData = new returnPrintData();
            returnData.ImageUrl = wdata.ImageUrl;
            List<PrintDataproductlist> list = new List<PrintDataproductlist>();
            // Rebuilds print rows from the draft entries so the node receives the same shape of
            // data as the order and JSON paths.
            if (wdata.info.Count > 0)
            {
                for (int i = 0; i < wdata.info.Count; i++)
                {
                    PrintDataproductlist print = new PrintDataproductlist();
                    print.ID = wdata.info[i].ID.ToString();
                    print.Name = wdata.info[i].Name;
                    print.GuiGe = wdata.info[i].Description;
                    print.RoomGUID = wdata.info[i].RoomGUID;
                    print.imageurl = wdata.info[i].imageurl;
                    print.unit = wdata.info[i].unit;
                    print.price = wdata.info[i].price;
                    print.PriceID = wdata.info[i].PriceID.ToString();
                    print.count = wdata.info[i].count;
                    list.Add(print);
                }
                returnData.GUID = wdata.GUID;
                returnData.ProductList = list;
                // A single-item sheet always uses one node titled 意向框, holding every draft entry.
                if (Create(1))
                {
                    productNode[0].item.SetActive(true);
                    productNode[0].title.text = "意向框";
                    productNode[0].solutionGUID = returnData.soulutionGUID;
                    productNode[0].tempOrders = orderItem;
                    productNode[0]._writeData = wdata;
                    // Removing before adding keeps the handler subscribed once when a pooled node
                    // is reused across openings.
                    productNode[0].DeleteCallBack -= DeleteBack;
                    productNode[0].DeleteCallBack += DeleteBack;
                    productNode[0].SortData = list;
                    productNode[0].CallBack -= TotalCallBack;
                    productNode[0].CallBack += TotalCallBack;
                    productNode[0].EditorState = !MineState;
                    // The node's own total is shown on it and added into the sheet total through
                    // the TotalCount setter.
                    productNode[0].TotalContent = productNode[0].TotalCount.ToString("F2");
                    TotalCount += productNode[0].TotalCount;
                }
                content.localPosition = Vector3.zero;
            }
            else
            {
                // With an empty draft, Create(0) only hides the pooled nodes, and the discount and
                // total are reset.
                Create(0);
                tempDiscount = -1;
                TotalCount = 0;
                return;
            }
        }
        else {
            TotalCount = 0;
        }
    }

    /// <summary>
    /// 打开报价单，data为空时为新建状态，否则为查看状态
    /// </summary>
    public void Open(OrdersData data)
    {
        base.gameObject.SetActive(true);
        exportGame.SetActive(false);
        expandGame.SetActive(false);

        MineState = data == null ? false : true;
        disBtn.gameObject.SetActive(!MineState);
        isCrateOrder = MineState;
        ClientInfoState(!MineState);
        if(!string.IsNullOrEmpty(JsonValue))
        {
            DepositInputText.text = "30";
            BalancePerText.text = "70";
            // Clearing orderItem makes deletes and saves treat this as a new sheet built from
            // JsonValue.
            orderItem = null;
            returnData = LitJson.JsonMapper.ToObject<returnPrintData>(JsonValue);
            clientData = ZFTools.GetCurSelectClientDataJsonStr();
            string loginData = ZFTools.GetLoginD3UserDataJsonStr();
            string customerData = ZFTools.GetCustomerInfoDataJsonStr();
            CusData = LitJson.JsonMapper.ToObject<GetCustomerInfoReponseData>(customerData);
            userData = LitJson.JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(loginData);
            string clientName = string.Empty, clientContactName = string.Empty, clientPhone = string.Empty;
            if(clientData!=null)
            {
                clientName = clientData.Name;
                clientContactName = clientData.ContactName;
                clientPhone = clientData.PhoneNumber;
            }
            // Collects the distinct non-zero PriceIDs. If there are any, current sale prices are
            // fetched and loading continues in the callback; otherwise client info and grouping
            // run immediately.
            List<int> productIds = new List<int>();
            if(returnData.ProductList!=null && returnData.ProductList.Count>0)
            {
                foreach(var p in returnData.ProductList)
                {
                    int priceId = 0;
                    if (!string.IsNullOrEmpty(p.PriceID)&&int.TryParse(p.PriceID,out priceId) && priceId != 0 &&!productIds.Contains(priceId))
                    {
                        productIds.Add(priceId);
                    }
                }
            }
            if(productIds.Count>0)
            {
                PCController.pcController.GetProductSalePriceDetails(productIds, getProductSalePriceDetailsCallback);
            }
            else
            {
                InitClientInfo(userData.CompanyName, userData.NickName, userData.PhoneNumber, clientName, clientContactName, clientPhone);
                ColleactData();
            }
        }
        else
        {
            // Maps each order detail into a print row, using ModifiedPrice as the price, and
            // appends it to returnData.ProductList, which Close empties. The deposit percent comes
            // from the order.
            orderItem = data;
            DepositInputText.text = orderItem.DepositPercent.ToString();
            BalancePerText.text = (100 - orderItem.DepositPercent).ToString();
            for (int i = 0; i < data.Details.Count; i++)
            {
                PrintDataproductlist print = new PrintDataproductlist();
                print.ID = data.Details[i].ProductID.ToString();
                print.Name = data.Details[i].ProductName;
                print.GuiGe = data.Details[i].ProductSpecification;
                print.RoomGUID = data.Details[i].RoomGUID;
                print.imageurl = data.Details[i].ProductImageUrl;
                print.unit = data.Details[i].ProductUnit;
                print.price = data.Details[i].ModifiedPrice;
                print.PriceID = data.Details[i].PriceID.ToString();
                print.count = data.Details[i].ProductCount;
                print.RoomName = data.Details[i].RoomName;
                returnData.ProductList.Add(print);
            }

            // Empty or null phone numbers are normalised to empty strings before they are shown.
            string phone = string.IsNullOrEmpty(data.Seller.SellerPhoneNumber) ? string.Empty : data.Seller.SellerPhoneNumber;
            string contactPhone = string.IsNullOrEmpty(data.Client.ContactPhoneNumber) ? string.Empty : data.Client.ContactPhoneNumber;
            InitClientInfo(data.Seller.CompanyName, data.Seller.Nickname, phone, data.Client.Name, data.Client.ContactName, contactPhone);
            ColleactData();
        }
    }

    /// <summary>
    /// Returns early if the panel was destroyed, disabled or hidden before the reply arrived.
    /// Otherwise, for each row whose PriceID and ID parse to non-zero numbers, it takes
    /// FinallyPrice from the first result with the same PriceID and ProductID. On failure the JSON
    /// prices stay as they are. Either way it fills the info fields and groups the products.
    /// </summary>
    private void getProductSalePriceDetailsCallback(bool isSuccess, GetProductSalePriceDetailsResponseData resultData)
    {
        
        if(this == null || !this.enabled || this.gameObject == null || !this.gameObject.activeSelf)
        {
            return;
        }
        if(isSuccess && resultData.IsOperationSuccess && resultData.Result!=null && resultData.Result.Count>0 && returnData.ProductList!=null && returnData.ProductList.Count>0)
        {
            foreach(var p in returnData.ProductList)
            {
                int priceId = 0;
                int productId = 0;
                if(!string.IsNullOrEmpty(p.PriceID)&&int.TryParse(p.PriceID,out priceId) && !string.IsNullOrEmpty(p.ID)&&int.TryParse(p.ID,out productId) && priceId != 0 && productId != 0)
                {
                    foreach(var r in resultData.Result)
                    {
                        if(r.PriceID == priceId && r.ProductID == productId)
                        {
                            p.price = r.FinallyPrice;
                            break;
                        }
                    }
                }
            }
        }

        string clientName = string.Empty, clientContactName = string.Empty, clientPhone = string.Empty;
        if (clientData != null)
        {
            clientName = clientData.Name;
            clientContactName = clientData.ContactName;
            clientPhone = clientData.PhoneNumber;
        }
        InitClientInfo(userData.CompanyName, userData.NickName, userData.PhoneNumber, clientName, clientContactName, clientPhone);
        ColleactData();
    }

    /// <summary>
    /// Sorts the products by RoomGUID and chooses the discount source: the local draft for a new
    /// sheet, or the order's PriceDiscount when viewing. It then splits the products into room
    /// groups in dic and builds the nodes.
    /// </summary>
    private void ColleactData()
    {
        List<PrintDataproductlist> list = returnData.ProductList.OrderBy(c => c.RoomGUID).ToList();
        // With no products, all nodes are hidden and the total and discount are reset.
        if (returnData.ProductList.Count <= 0)
        {
            tempDiscount = -1;
            TotalCount = 0;
            Create(0);
            return;
        }

        string writeData = ReadSaveData();

        // A saved draft is used only for new sheets; a viewed order keeps its own discount.
        if (!string.IsNullOrEmpty(writeData) && !MineState)
        {
            _writeData = LitJson.JsonMapper.ToObject<WriteData>(writeData);
            if (!string.IsNullOrEmpty(_writeData.disCount))
            {
                tempDiscount = double.Parse(_writeData.disCount);
            }
            else
            {
                tempDiscount = -1;
            }
        }
        else
        {
            _writeData = null;
            if (MineState)
            {
                if(!orderItem.PriceDiscount.HasValue)
                {
                    tempDiscount = -1;
                }
                else
                {
                    tempDiscount = orderItem.PriceDiscount.Value;
                }
            }
            else
            {
                tempDiscount = -1;
            }
        }
        // Sorting puts null or empty RoomGUIDs first. So if any product lacks a room, list[0] has
        // none, and the whole unsorted list goes into a single "ItemN" group.
        PrintDataproductlist id = list[0];
        string roomGUID = id.RoomGUID;
        if (string.IsNullOrEmpty(roomGUID))
        {
            dic.Add("Item" + ItemID.ToString(), returnData.ProductList);
            ItemID++;
        }
        else
        {
            if (returnData.ProductList.Count == 1)
            {
                if (!dic.ContainsKey(roomGUID))
                {
                    dic.Add(roomGUID, returnData.ProductList);
                }
                else
                {
                    dic[roomGUID] = returnData.ProductList;
                }
            }
            else
            {
                // At each room boundary, this stores the run before i and provisionally the whole
                // tail from i on. For rooms A,A,B,C: at i=2, A gets [A,A] and B gets the tail
                // [B,C], with tempIndex=2. At i=3, B already exists, so it is replaced with
                // Skip(2).Take(1)=[B], and C gets [C].
                tempIndex = 0;
                for (int i = 1; i < list.Count; i++)
                {
                    if (list[i].RoomGUID != list[i - 1].RoomGUID)
                    {
                        int count = i - tempIndex;
                        if (!dic.ContainsKey(list[i - 1].RoomGUID))
                        {
                            dic.Add(list[i - 1].RoomGUID, list.Skip(tempIndex).Take(i).ToList());
                        }
                        else
                        {
                            dic[list[i - 1].RoomGUID].Clear();
                            dic[list[i - 1].RoomGUID] = list.Skip(tempIndex).Take(i - tempIndex).ToList();
                        }

                        if (!dic.ContainsKey(list[i].RoomGUID))
                        {
                            dic.Add(list[i].RoomGUID, list.Skip(i).Take(list.Count - i).ToList());
                        }
                        tempIndex = i;
                    }
                }
                // tempIndex staying 0 means no boundary was found, so every product shares one
                // room and forms a single group.
                if (tempIndex == 0)
                {
                    dic.Add(roomGUID, returnData.ProductList);
                }
            }
        }
        // Rebuilds the key list in the dictionary's enumeration order so that showData[i] names
        // the group for node i.
        showData.Clear();
        foreach (var item in dic)
        {
            showData.Add(item.Key);
        }
        Init(dic);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init(Dictionary<string, List<PrintDataproductlist>> data)
    {
        if (Create(data.Count))
        {
            for (int i = 0; i < data.Count; i++)
            {
                productNode[i].item.SetActive(true);
                string name = string.IsNullOrEmpty(data[showData[i]][0].RoomGUID) ? "意向框" : data[showData[i]][0].RoomName;
                if (MineState)
                {
                    productNode[i].title.text = name;
                }
                else
                {
                    productNode[i].title.text = string.IsNullOrEmpty(name) ? "未命名" : name;
                }
                productNode[i].solutionGUID = returnData.soulutionGUID;
                productNode[i].DeleteCallBack -= DeleteBack;
                productNode[i].DeleteCallBack += DeleteBack;
                productNode[i].tempOrders = orderItem;
                productNode[i]._writeData = _writeData;
                productNode[i].SortData = data[showData[i]];
                productNode[i].CallBack -= TotalCallBack;
                productNode[i].CallBack += TotalCallBack;
                productNode[i].EditorState = !MineState;
                productNode[i].TotalContent = productNode[i].TotalCount.ToString("F2");
                TotalCount += productNode[i].TotalCount;
            }
        }
        content.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Called by a node with "ID_PriceID" after a product is removed. It unsubscribes every node,
    /// clears the groups, saves the draft and zeroes the total. It then rebuilds through Open() or
    /// Open(orderItem). For a new sheet from JSON, the matching product is also removed from
    /// JsonValue first.
    /// </summary>
    private void DeleteBack(string value)
    {
        for (int i = 0; i < productNode.Count; i++)
        {
            productNode[i].DeleteCallBack -= DeleteBack;
            productNode[i].CallBack -= TotalCallBack;
        }
        // guid[0] is compared with the product ID and guid[1] with the price ID.
        string[] guid = value.Split('_');
        dic.Clear();
        WriteSaveData();

        TotalCount = 0;
        if(isSingleItem)
        {
            Open();
        }
        else
        {
            if (orderItem == null)
            {
                returnData = LitJson.JsonMapper.ToObject<returnPrintData>(JsonValue);
                for (int i = 0; i < returnData.ProductList.Count; i++)
                {

                    if (returnData.ProductList[i].ID.Equals(guid[0]) && returnData.ProductList[i].PriceID.Equals(guid[1]))
                    {
                        returnData.ProductList.RemoveAt(i);
                    }
                }
                JsonValue = LitJson.JsonMapper.ToJson(returnData);
            }
            Open(orderItem);
        }
    }

    void InitClientInfo(string salsCompany,string salsContanct,string salsPhone,string clientname,string clientContact,string clientPhone)
    {
        companyInput.text = salsCompany;
        userName.text = salsContanct;
        userNumber.text = salsPhone;
        clientName.text = clientname;
        clientContactName.text = clientContact;
        clientNumber.text = clientPhone;
    }

    /// <summary>
    /// Besides toggling interactability, this hides each field's background Image, so read-only
    /// fields show no input box.
    /// </summary>
    void ClientInfoState(bool value)
    {
        companyInput.interactable = value;
        companyInput.GetComponent<Image>().enabled = value;
        userName.interactable = value;
        userName.GetComponent<Image>().enabled = value;
        userNumber.interactable = value;
        userNumber.GetComponent<Image>().enabled = value;
        clientName.interactable = value;
        clientName.GetComponent<Image>().enabled = value;
        clientContactName.interactable = value;
        clientContactName.GetComponent<Image>().enabled = value;
        clientNumber.interactable = value;
        clientNumber.GetComponent<Image>().enabled = value;
    }

    /// <summary>
    /// Adds the value a node reports to the sheet total through the setter, so the amounts and
    /// deposit redraw. A result below 0 is clamped to 0.
    /// </summary>
    void TotalCallBack(double value)
    {
        TotalCount += value;
    }

    /// <summary>
    /// Grows the node pool up to count, naming new nodes 1, 2, and so on. The pool never shrinks,
    /// and every node is hidden on return. It returns false only when no node prefab is assigned.
    /// </summary>
    bool Create(int count)
    {
        if (productContainer == null)
        {
            return false;
        }
        if (productNode == null)
        {
            productNode = new List<QuotationProductNode>();
        }
        for (int i = productNode.Count; i < count; i++)
        {
            GameObject obj = Instantiate<GameObject>(productContainer);
            obj.name = (i+1).ToString();
            obj.transform.SetParent(containerTransform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localEulerAngles = Vector3.zero;
            QuotationProductNode node = obj.GetComponent<QuotationProductNode>();
            if (node != null)
            {
                node.item = obj;
            }
            productNode.Add(node);
        }
        for (int i = 0; i < productNode.Count; i++)
        {
            productNode[i].item.SetActive(false);
        }
        return true;
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        if(UIManger.Instance!=null)
        {
            if (UIManger.Instance.OpenPanel<SingleDetailItem>() != null && UIManger.Instance.OpenPanel<SingleDetailItem>().gameObject)
            {
                UIManger.Instance.OpenPanel<SingleDetailItem>().ResetProductInfo();
            }
        }

        dic.Clear();
        exportGame.SetActive(false);
        isCrateOrder = false;
        _writeData = null;
        returnData.ProductList.Clear();
        tempIndex = 0;
        orderItem = null;
        if (productNode != null && productNode.Count > 0)
        {
            for (int i = 0; i < productNode.Count; i++)
            {
                productNode[i].DeleteCallBack -= DeleteBack;
                productNode[i].CallBack -= TotalCallBack;
                DestroyImmediate(productNode[i].item);
            }
            productNode.Clear();
        }
        base.gameObject.SetActive(false);
        totalCount = 0;
        tempGUID = string.Empty;
        isSingleItem = false;
        singlePath = string.Empty;
        disGameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the server save request. The deposit comes from the input, the client GUID and
    /// category from clientData, the client text from the inputs, and the details, counts and
    /// original amounts from the active nodes. Payment and delivery values are fixed. With a total
    /// of 1000 and discount 0.8, PriceDiscount is 0.8 and FinalTotalAmount is 800. Without a
    /// discount they are 1 and 1000.
    /// </summary>
    SaveQuotationOrder2VReqeustData GetData
    {
        get
        {
            SaveQuotationOrder2VReqeustData data = new SaveQuotationOrder2VReqeustData();
            data.Version = 3;

            if (isSingleItem)
            {
                data.CoverImageKey = string.Empty;
            }
            else
            {
                // The cover key is the image file name without its folder or extension; for
                // example, ".../abc.png" gives "abc".
                data.CoverImageKey = Path.GetFileNameWithoutExtension(returnData.ImageUrl);
            }
            data.IsSendingFinanceAuditing = false;
            int de = 0;
            int.TryParse(DepositInputText.text,out de);
            data.DepositPercent = de;
            Client client = new Client();
            client.GUID = clientData.GUID;
            client.Name = clientName.text;
            client.ContactName = clientContactName.text;
            client.ContactPhoneNumber = clientNumber.text;
            client.Category = clientData.Category;
            data.Client = client;
            List<DetailsData> details = new List<DetailsData>();
            int productCount = 0;
            double originalAmount = 0;
            if (productNode != null && productNode.Count > 0)
            {
                for (int i = 0; i < productNode.Count; i++)
                {
                    if (productNode[i].item.activeSelf)
                    {
                        details.AddRange(productNode[i].Details);
                        productCount += productNode[i].NumberCount;
                        originalAmount += productNode[i].TotalOriginalAmount;
                    }
                }
            }
            data.Details = details;
            Payment payment = new Payment();
            payment.MethodDescription = "银行转帐";
            payment.PayerTypeDescription = "客户本身";
            payment.PaymentTermsCode = "15";
            payment.PaymentTermsDescription = "预付30%订金，余款到账发货；此金额含税金，含运费及安装费。";
            data.Payment = payment;
            Delivery delivery = new Delivery();
            delivery.CountryName = "中国";
            delivery.CountryCode = "中国";
            delivery.ProvienceID = 110000;
            delivery.CityID = 110100;
            delivery.Address = userData.AddressDetail;
            delivery.DeliveryTimeDay = 15;
            delivery.PackageTypeDescription = "单套包装";
            data.Delivery = delivery;
            data.CustomerID = ZFTools.GetCustomerID();
            data.FormulaTotalAmount = TotalCount;
            // Each read of this property creates a fresh GUID and overwrites tempGUID, so two
            // reads produce two different order IDs.
            data.GUID = Guid.NewGuid().ToString();
            tempGUID = data.GUID;
            data.TotalOriginalAmount = originalAmount;
            data.PriceDiscount = tempDiscount == -1 ? 1 : tempDiscount;
            data.FinalTotalAmount = tempDiscount == -1 ? TotalCount : TotalCount*tempDiscount;
            data.ProductTotalCount = productCount;
            data.CreatedTime = DateTime.Now.ToString();
            data.Note = "备注";

            return data;
        }
    }

    #region 导出功能

    /// <summary>
    /// Snapshots the shown sheet for PDF export. Each active node's rows are keyed by its title
    /// plus its index, such as "未命名0", so nodes with the same title do not collide. With a
    /// discounted total of 800 and a 30% deposit, disCount is "240.00" and remindCount is "560.00".
    /// </summary>
    ExportData ReturnExprotData
    {
        get
        {
            if (returnData == null)
            {
                return null;
            }
            ExportData _export = new ExportData();
            _export.companyName = companyInput.text;
            _export.userName = userName.text;
            _export.userPhone = userNumber.text;
            _export.clientName = clientName.text;
            _export.clientContanctName = clientContactName.text;
            _export.clientPhone = clientNumber.text;
            if (productNode != null && productNode.Count > 0)
            {
                for (int i = 0; i < productNode.Count; i++)
                {
                    if (productNode[i].gameObject.activeSelf)
                    {
                        _export.dicProducts.Add(productNode[i].title.text+i, productNode[i].TempData);
                    }
                }
            }
            double value = TotalCount;
            if (tempDiscount > 0 && tempDiscount <= 1)
            {
                value *= tempDiscount;
            }
            _export.totalCount = value.ToString();
            int dep = 30;
            int.TryParse(DepositInputText.text,out dep);
            _export.DepositPercent = dep;
            _export.remindCount = string.Format("{0:F2}",value*(100- dep) / 100);
            _export.disCount = string.Format("{0:F2}", value * dep / 100);
            _export.dis = DisTipsMessage;
            return _export;
        }
    }

    /// <summary>
    /// Turns the factor into the 折 notation by multiplying by 10; for example, 0.85 gives
    /// "(已折扣8.5折)". It is empty for no discount or for a factor within 0.001 of 1.
    /// </summary>
    string DisTipsMessage
    {
        get
        {
            string msg = string.Empty;
            if (tempDiscount == -1 || Math.Abs(tempDiscount - 1) <= 0.001f)
            {
                msg = string.Empty;
            }
            else
            {
                double temp = tempDiscount * 10;
                msg = string.Format("(已折扣{0}折)", temp);
            }
            return msg;
        }
    }

    /// <summary>
    /// Collects the draft from returnData and the active nodes. It returns null when returnData is
    /// null. When no items are saved, the discount is stored as "-1".
    /// </summary>
    WriteData AssemblyWriteData()
    {
        WriteData data = new WriteData();
        if (returnData == null)
        {
            return null;
        }
        data.GUID = returnData.GUID;
        data.soulutionGUID = returnData.soulutionGUID;
        data.ImageUrl = returnData.ImageUrl;
        data.SmallImageUrl = returnData.SmallImageUrl;
        data.info = new List<DetailsInfo>();
        if (productNode != null && productNode.Count > 0)
        {
            for (int i = 0; i < productNode.Count; i++)
            {
                if (productNode[i].gameObject.activeSelf)
                {
                    data.info.AddRange(productNode[i].WriteData);
                }
            }
        }
        if (data.info.Count > 0)
        {
            data.disCount = tempDiscount.ToString();
        }
        else
        {
            data.disCount = string.Format("{0}",-1);
        }
        return data;
    }
    /// <summary>
    /// 写入本地方法JSON格式
    /// </summary>
    void WriteSaveData()
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        
        if (AssemblyWriteData() != null)
        {
            string value = LitJson.JsonMapper.ToJson(AssemblyWriteData());
            string Path = null;
            if(isSingleItem &&!string.IsNullOrEmpty(singlePath))
            {
                Path = singlePath;
            }
            else
            {
                Path = TxtPath;
            }
            SaveDataToLocal(Path, value);
        }
    }

    //输出本地方法
    void SaveDataToLocal(string path, string content)
    {
        if (File.Exists(path))
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);

            File.WriteAllBytes(path, bytes);
        }
        else
        {
            FileInfo fl = new FileInfo(path);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);

            File.WriteAllBytes(path, bytes);
        }
    }

    //读取本地方法
    string ReadSaveData()
    {
        if (File.Exists(TxtPath))
        {
            string returnData = File.ReadAllText(TxtPath, System.Text.Encoding.UTF8);
            return returnData;
        }
        return string.Empty;
    }

    /// <summary>
    /// Removes the draft at TxtPath if the file is present.
    /// </summary>
    void deleteSaveData()
    {
        if (File.Exists(TxtPath))
        {
            File.Delete(TxtPath);
        }
    }

    /// <summary>
    /// For a solution GUID s, this gives path + "/s.txt". Without returnData it falls back to the
    /// bare folder path.
    /// </summary>
    string TxtPath
    {
        get
        {
            if(returnData!=null)
            {
                return path + "/" + returnData.soulutionGUID + ".txt";
            }
            return path;
        }
    }
    #endregion

    private void OnDestroy()
    {
        // Saves the draft of an open sheet when the persistent panel is finally destroyed, such as on app exit.
        if (productNode != null && productNode.Count > 0)
        {
            WriteSaveData();
        }
        GC.Collect();
    }
}
