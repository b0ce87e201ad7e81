/*
 * Builds a drop-down filter bar for a product list from category metadata. Each key of `table`
 * becomes a title button under `titleParent`. Clicking a title moves the shared `contentParent`
 * list to just after that title and fills it with the title's options. Metadata arrives through
 * `MetaDataItem`, whose setter rebuilds the table and titles, so `Init` must already have created
 * `table` and `InitCategoryID` should be set beforehand. Picking an option updates the stored
 * selections and sends all of them to `ShowSingleProduct`. `IsFiltered`, set by any pick, stops
 * `RefreshData` from rebuilding and `Close` from clearing the selections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SingleItemFiltter : UIView
{
    public Text titleTxt;
    public Transform titleParent;
    public GameObject titleGame;
    public Transform contentParent;
    public GameObject contentGame;

    private int categoryID;

    private List<string> styleList = new List<string>();
    private List<string> brandList = new List<string>();
    private List<string> seriesList = new List<string>();
    private List<string> materialList = new List<string>();
    private List<string> categoryList = new List<string>();
    private List<string> priceList = new List<string>();


    private object currentSelect;
    /// <summary>
    /// Maps each title name to its options. The five fixed titles hold a `List&lt;string&gt;` and
    /// each extra attribute holds an `ExtraData`; `CreateContent` and `ClickContent` look entries
    /// up by the title GameObject's name.
    /// </summary>
    private Dictionary<string, object> table;

    /// <summary>
    /// Holds the range behind every description in `priceList` except "全部", so a picked description
    /// can be matched back to its `FromPrice` and `ToPrice`.
    /// </summary>
    private List<PriceRangesChildData> priceData = new List<PriceRangesChildData>();
    private List<ProductExtraDatasData> extraData = new List<ProductExtraDatasData>();
    private List<string> filtList = new List<string>();
    private Dictionary<string, List<string>> filtDic = new Dictionary<string, List<string>>();

    /// <summary>
    /// Assigning runs `UpdateMetaItem`, so every assignment rebuilds the whole filter bar. A null
    /// value only shows the network tip and leaves the old titles in place.
    /// </summary>
    public CategoryMetaReponseResultData MetaDataItem
    {
        get
        {
            return _metaDataItem;
        }

        private set
        {
            _metaDataItem = value;
            UpdateMetaItem(value);
        }
    }
    private CategoryMetaReponseResultData _metaDataItem;


    /// <summary>
    /// Child index in `titleParent` of the last clicked title, read through `GetClickTitleName`.
    /// `Close` sets it to -1 when no filter is active.
    /// </summary>
    private int clickTitleName;
    private string clickNmae;
    private string selectName;
    private string style;
    private string brand;
    private string material;
    private string series;

    /// <summary>
    /// 0 means no price ordering and 1 means ordering in the direction `isDescending` gives. `from`
    /// and `to` stay at 0 and 9999999 while no range is picked.
    /// </summary>
    private int price;
    private bool isDescending = true;
    private double from = 0;
    private double to = 9999999;

    /// <summary>
    /// Holds at most one entry per extra attribute; a new pick, "全部" included, replaces the
    /// earlier one.
    /// </summary>
    List<ExtraValue> valueData = new List<ExtraValue>();
    /// <summary>
    /// Set by every option pick and cleared only by `setIsFiltered`; while true, `RefreshData`
    /// keeps the current titles and `Close` keeps the selections.
    /// </summary>
    public bool IsFiltered;

    /// <summary>
    /// Clears every list and the table and destroys the old titles. It then refills the table,
    /// either merged from all categories or from the entries of `categoryID` only, and creates one
    /// title per key.
    /// </summary>
    void UpdateMetaItem(CategoryMetaReponseResultData data)
    {
        if (data == null)
        {
            ZFTools.AlertTips("当前网络不佳，获取产品分类失败", 1f);
            return;
        }

        styleList.Clear();
        brandList.Clear();
        seriesList.Clear();
        materialList.Clear();
        priceList.Clear();
        priceData.Clear();
        filtList.Clear();
        // `table` is created in `Init`, so reaching this line before `Init` throws a
        // `NullReferenceException`.
        this.table.Clear();

        DestroyParentChild();
        // A negative `categoryID` merges names across every category, dropping duplicates and
        // empty names. It adds all five fixed titles even when their lists are empty.
        if (categoryID<0)
        {
            foreach (var item in data.Styles)
            {

                foreach (var s in item.Names)
                {
                    if (!styleList.Contains(s))
                    {
                        styleList.Add(s);
                    }
                }
            }
            if (styleList.Contains(string.Empty))
            {
                styleList.Remove(string.Empty);
            }

            if (!styleList.Contains("全部"))
            {
                styleList.Insert(0, "全部");
            }


            foreach (var item in data.BrandNames)
            {
                foreach (var s in item.Names)  {
                    if (!brandList.Contains(s))
                    {
                        brandList.Add(s);
                    }
                }
            }
            if (brandList.Contains(string.Empty))
            {
                brandList.Remove(string.Empty);
            }
            if (!brandList.Contains("全部"))
            {
                brandList.Insert(0, "全部");
            }


            foreach (var item in data.Materials)
            {
                foreach (var s in item.Names)
                {
                    if (!materialList.Contains(s))
                    {
                        materialList.Add(s);
                    }
                }
            }

            if (!materialList.Contains("全部"))
            {
                materialList.Insert(0, "全部");
            }
            if(materialList.Contains(string.Empty))
            {
                materialList.Remove(string.Empty);
            }



            // In merged mode the price title offers only the two sort orders and no ranges, so
            // `priceData` stays empty and range lookups find nothing.
            priceList.Add("全部");
            priceList.Add("价格从高到低");
            priceList.Add("价格从低到高");


            table.Add("风格", styleList);
            table.Add("品牌", brandList);
            // `seriesList` is empty at this point; it fills only after a brand is picked, through
            // `UpdateSeries`.
            table.Add("系列", seriesList);
            table.Add("材质", materialList);
            table.Add("价格区间", priceList);
        }
        else
        {
            // For one category, only the first entry with a matching `CategoryID` is used, and its
            // names are added as they are, duplicates and empties included. When no entry matches,
            // the list stays empty and its title is left out.
            foreach (var item in data.Styles)
            {
                if (item.CategoryID == categoryID)
                {
                    styleList.AddRange(item.Names);
                    if (!styleList.Contains("全部"))
                    {
                        styleList.Insert(0, "全部");
                    }
                    break;
                }
            }

            foreach (var item in data.BrandNames)
            {
                if (item.CategoryID == categoryID)
                {
                    brandList.AddRange(item.Names);
                    if (!brandList.Contains("全部"))
                    {
                        brandList.Insert(0, "全部");
                    }
                    break;
                }
            }


            foreach (var item in data.Materials)
            {
                if (item.CategoryID == categoryID)
                {
                    materialList.AddRange(item.Names);

                    if (!materialList.Contains("全部"))
                    {
                        materialList.Insert(0, "全部");
                    }
                    break;
                }
            }


            if (styleList.Count > 0)
            {
                table.Add("风格", styleList);
            }
            if (brandList.Count > 0)
            {
                table.Add("品牌", brandList);
            }
            if (materialList.Count > 0)
            {
                table.Add("材质", materialList);
            }
            if (seriesList.Count > 0)
            {
                table.Add("系列", seriesList);
            }

            // Unlike the lists above, every matching price entry contributes its ranges. "全部" is
            // inserted once, ahead of the first range.
            foreach (var item in data.PriceRangs)
            {
                if (item.CategoryID == categoryID)
                {
                    foreach (var item1 in item.PriceRanges)
                    {
                        priceList.Add(item1.Description);
                        priceData.Add(item1);
                        if (!priceList.Contains("全部"))
                        {
                            priceList.Insert(0, "全部");
                        }
                    }
                }
            }

            if (priceList.Count > 0)
            {
                table.Add("价格区间", priceList);
            }

            foreach (var t in data.ProductExtraData)
            {
                if (t.CategoryID == categoryID)
                {
                    foreach (var m in t.ExtraDatas)
                    {
                        // `ed.Values` refers to the same list as `m.Values`, so inserting "全部"
                        // changes the metadata itself; the `Contains` check keeps later rebuilds
                        // from adding it twice. `Dictionary.Add` throws if a description repeats
                        // an existing key.
                        var ed = new ExtraData();
                        ed.ExtraConfID = m.ConfID;
                        ed.Values = m.Values;
                        if (!m.Values.Contains("全部"))
                        {
                            m.Values.Insert(0, "全部");
                        }

                        if (m.Values.Count > 0)
                        {
                            table.Add(m.Description, ed);
                        }
                    }

                }
            }

        }

        UpdateHashTable(table);
    }

    /// <summary>
    /// Refills `seriesList` with the distinct, non-empty series names of every brand whose `Name`
    /// equals `brand`, then puts "全部" first. With no matching brand the list holds only "全部".
    /// </summary>
    private void UpdateSeries(CategoryMetaReponseResultData data)
    {
        if (seriesList != null)
        {
            seriesList.Clear();
        }

        foreach (var item in data.BrandSeries)
        {
            foreach (var s in item.Brands)
            {
                if (s.Name == brand)
                {

                    foreach (var series in s.Series)
                    {
                        if (!seriesList.Contains(series.Name))
                        {
                            seriesList.Add(series.Name);
                        }

                    }
                }
            }
        }

        if (seriesList.Contains(string.Empty))
        {
            seriesList.Remove(string.Empty);
        }


        if (seriesList != null) { seriesList.Insert(0, "全部"); }
    }
    /// <summary>
    /// Creates one title per key in the dictionary's enumeration order, then moves `contentParent`
    /// to the end of its parent's children.
    /// </summary>
    private void UpdateHashTable(Dictionary<string, object> has)
    {
        foreach (string key in has.Keys)
        {
            CreateTitle(key);
        }

        contentParent.SetAsLastSibling();
    }

    /// <summary>
    /// The instance's name is the table key. `ClickTitle`, `GetChildLayout`, `CreateContent` and
    /// the `Find("系列")` lookups all rely on that name.
    /// </summary>
    void CreateTitle(string name)
    {
        var title = Instantiate(titleGame);
        title.name = name;
        title.transform.SetParent(titleParent, true);
        title.transform.localScale = Vector3.one;
        title.GetComponentInChildren<Text>(true).text = name;
        if (name == "系列")//默认为空，所以为灰色
        {
            title.GetComponentInChildren<Text>(true).color = new Color(1, 1, 1, 0.3f);
        }
        title.GetComponent<Button>().onClick.AddListener(() => {

            ClickTitle(title);
        });

    }

    void ClickTitle(GameObject go)
    {
        if (go.name == "系列" && seriesList.Count == 0)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("请选择品牌", 2.5f);
            return;
        }
        if (contentParent != null)
        {
            // Detaching the option list first keeps it out of `titleParent`, so `GetChildLayout`
            // and the sibling index below count titles only.
            contentParent.SetParent(null);

        }
        int index = GetChildLayout(go);


        //检测隐藏后再次点击展示的是第二次点击的下拉框
        if (!IsClickSame(index))
        {
            // When a different title is clicked, the previously opened title's arrow goes back to
            // 180, the closed angle.
            titleParent.GetChild(clickTitleName).transform.Find("Image").localEulerAngles = new Vector3(0, 0, 180);
        }

        // An arrow at 180 means closed. The click turns it to 90 and shows the list (`lastState`
        // true); any other angle turns it back to 180 and hides the list.
        bool lastState = go.transform.Find("Image").localEulerAngles.z == 180.0f;

        if (lastState)
        {
            //下拉框收起
            go.transform.Find("Image").localEulerAngles = new Vector3(0, 0, 90);

        }
        else
        {
            go.transform.Find("Image").localEulerAngles = new Vector3(0, 0, 180);
            contentParent.SetAsLastSibling();
        }




        if (contentParent.childCount > 0)
        {
            // Destroys the old option buttons from the last child down, so the remaining indices
            // stay valid while removing.
            for (int i = contentParent.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(contentParent.GetChild(i).gameObject);
            }

        }
        contentParent.SetParent(titleParent, true);//不传布尔值，会有坐标发生变化



        contentParent.gameObject.SetActive(lastState);
        CreateContent(go.name);


        // Places the list directly after the clicked title. With titles at 0, 1 and 2 and a click
        // on index 1, the list becomes child 2 and the third title moves to 3, while
        // `clickTitleName` 1 still points at the clicked title.
        contentParent.SetSiblingIndex(index + 1);

        clickTitleName = index;
    }

    /// <summary>
    /// 判断有没有点击同一个任务
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    bool IsClickSame(int index)
    {
        bool result = false;
        // -1, set by `Close`, counts as the same title, so no earlier arrow is reset.
        if (clickTitleName == -1)
        {
            result = true;
        }
        else
        {
            if (clickTitleName != index)
            {
                result = false;
            }
            else
            {
                result = true;
            }
        }


        return result;

    }
    void CreateContent(string name)
    {
        // The five fixed titles hold plain string lists; any other name is read as an extra
        // attribute whose options are `ExtraData.Values`. A name missing from the table makes the
        // indexer throw `KeyNotFoundException`.
        if (name.Equals("材质") || name.Equals("风格") || name.Equals("品牌") || name.Equals("系列") || name.Equals("价格区间"))
        {
            List<string> temp_list = table[name] as List<string>;
            for (int i = 0; i < temp_list.Count; i++)
            {
                CreateContentGame(temp_list[i]);
            }
        }
        else
        {
            ExtraData ed = table[name] as ExtraData;
            for (int i = 0; i < ed.Values.Count; i++)
            {
                CreateContentGame(ed.Values[i]);
            }


        }

    }

    void CreateContentGame(string name)
    {

        var content = Instantiate(contentGame);
        content.name = name;
        content.transform.SetParent(contentParent, true);
        content.transform.localScale = Vector3.one;
        content.GetComponentInChildren<Text>(true).text = name;
        // The listener reads `content.name` at click time; it was set to the option text above.
        content.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickContent(content.name);
        });

    }

    void ClickContent(string name)
    {      //属性面板只有一份，切换到其他产品没有销毁筛选界面，仍然通知更改大的属性值，所以要判断
        if (this == null)
            return;
        if (string.IsNullOrEmpty(name))
        {
            return;

        }
        // Skips the pick when the remembered index no longer names a child, for example after the
        // titles were destroyed and rebuilt with fewer entries.
        if (clickTitleName > titleParent.childCount - 1)
        {
            return;
        }


        titleParent.GetChild(clickTitleName).transform.Find("Image").localEulerAngles = new Vector3(0, 0, 180);

        // The chosen value replaces the title text, and "全部" restores the title's own name, which
        // is also its table key.
        if (name != "全部")
        {
            titleParent.GetChild(clickTitleName).transform.Find("Text").GetComponent<Text>().text = name;
        }
        else
        {
            titleParent.GetChild(clickTitleName).transform.Find("Text").GetComponent<Text>().text = GetClickTitleName; 
        }
        IsFiltered = true;
        clickNmae = GetClickTitleName;
        selectName = name;

        switch (GetClickTitleName)
        {
            case "风格":

                style = name.Equals("全部") ? null : name;

                break;
            case "品牌":
                // Choosing a brand turns the series title white and clears any chosen series and
                // its label. It then rebuilds `seriesList` for the new brand. "全部" instead greys
                // the series title and empties the list, so `ClickTitle` refuses to open it.
                brand = name.Equals("全部") ? null : name;

                if (titleParent.transform.Find("系列") != null)
                {
                    titleParent.transform.Find("系列").transform.Find("Text").GetComponent<Text>().color = Color.white;


                    if (series != null)
                    {
                        series = null;

                        titleParent.transform.Find("系列").transform.Find("Text").GetComponent<Text>().text = "系列";


                    }

                    if (name.Equals("全部"))
                    {
                        titleParent.transform.Find("系列").transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 0.3f);
                        seriesList.Clear();
                    }
                    else
                    {
                        UpdateSeries(MetaDataItem);
                    }
                }
                if (!name.Equals("全部"))
                {

                    UpdateSeries(MetaDataItem);
                }
                break;
            case "材质":
                material = name.Equals("全部") ? null : name;
                break;
            case "系列":
                series = name.Equals("全部") ? null : name;


                break;
            case "价格区间":

                // The ordering entries switch sort order; a category's range sets from and to, and
                // "全部" opens them again.
                if (name.Equals("价格从低到高"))
                {
                    price = 1;
                    isDescending = false;
                }

                if (name.Equals("价格从高到低"))
                {
                    price = 1;
                    isDescending = true;
                }

                // Only category ranges match by description. For example, after "价格从低到高" and then
                // a range with `FromPrice` null and `ToPrice` 500, `price` stays 1 ascending,
                // `from` becomes 0 and `to` becomes 500.
                PriceRangesChildData range = priceData.Find(r => r.Description == name);
                if (range != null)
                {
                    from = range.FromPrice ?? 0;
                    to = range.ToPrice ?? 9999999;
                }

                if (name.Equals("全部"))
                {
                    price = 0;
                    isDescending = true;
                    from = 0;
                    to = 9999999;
                }
                break;

            default:
                if (table.ContainsKey(GetClickTitleName))
                {
                    ExtraData ed = table[GetClickTitleName] as ExtraData;
                    valueData.RemoveAll(v => v.ExtraConfID == ed.ExtraConfID);
                    ExtraValue val = new ExtraValue();
                    val.ExtraConfID = ed.ExtraConfID;
                    // The picked option is sent as a one-element array under that attribute's
                    // `ExtraConfID`.
                    val.Values = new string[] { name };
                    valueData.Add(val);
                }
                break;
        }

        // Every pick sends the full current selection, not just the filter that changed.
        SetFilterData(style, brand, material, series, from, to, price, isDescending, valueData);
    }

    /// <summary>
    /// Passes the whole selection, plus the last title (`clickNmae`) and option (`selectName`), to
    /// the `ShowSingleProduct` panel obtained through `OpenPanel`, then hides the option list.
    /// </summary>
    private void SetFilterData(string style, string brand, string material, string series,
        double fromPrice, double toprice, int priceOrder, bool isDescending, List<ExtraValue> extraData)
    {

        UIManger.Instance.OpenPanel<ShowSingleProduct>().ShowFilterData(style, brand, material, series,
                        fromPrice, toprice, priceOrder, isDescending, extraData, clickNmae, selectName);
        contentParent.gameObject.SetActive(false);
    }


    /// <summary>
    /// Returns the index of the first child of `titleParent` whose name matches, or 0 when none
    /// does.
    /// </summary>
    int GetChildLayout(GameObject go)
    {
        int index = 0;
        for (int i = 0; i < titleParent.childCount; i++)
        {
            if (titleParent.GetChild(i).name.Equals(go.name))
            {
                index = i;
                break;
            }

        }

        return index;
    }


    /// <summary>
    /// Requires `clickTitleName` to be a valid child index of `titleParent` whenever it is read.
    /// </summary>
    string GetClickTitleName {  get { return titleParent.GetChild(clickTitleName).name; } }
    /// <summary>
    /// Creates the table that `UpdateMetaItem` clears and fills, so `Init` has to run before any
    /// metadata is assigned.
    /// </summary>
    public override void Init()
    {
        base.Init();
        contentParent.gameObject.SetActive(false);
        table = new Dictionary<string, object>();
    }

    /// <summary>
    /// A negative ID makes `UpdateMetaItem` merge all categories. The value takes effect on the
    /// next rebuild.
    /// </summary>
    public void InitCategoryID(int categoryID)
    {
        this.categoryID = categoryID;
    }

    /// <summary>
    /// 从其他地方触发成为全部状态
    /// </summary>
    public void setIsFiltered()
    {
        IsFiltered = false;
    }

    public override void Open()
    {
        base.Open();
        RefreshData();
    }



    /// <summary>
    /// Without metadata it requests it, and `MetaCallBack` assigns `MetaDataItem`, whose setter
    /// builds the titles. With metadata it rebuilds only while no filter is active, so chosen
    /// labels survive reopening.
    /// </summary>
    public void RefreshData()
    {

        if (MetaDataItem == null)
        {
            PCController.pcController.personCategoryMeta(ZFTools.GetCustomerID(), null, MetaCallBack);
        }
        else
        {
            if (!IsFiltered) { UpdateMetaItem(MetaDataItem); }

        }
    }

    private void MetaCallBack(bool state, CategoryMetaReponseData data)
    {

        // `this != null` uses Unity's overloaded equality to catch a destroyed panel. The result
        // is applied only while `ZFTools.IsCurrentScene(0)` holds.
        if (this != null && ZFTools.IsCurrentScene(0))
        {
            if (!state || !data.IsOperationSuccess)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
            }

            // Assigned even after a failure; a null `Result` then only shows the network tip in
            // `UpdateMetaItem`.
            MetaDataItem = data.Result;
        }
    }
    /// <summary>
    /// An active panel closes through `PanelMoveYEvent`'s animation and an inactive one through
    /// `base.Close`. Selections are cleared only when no filter is active, so a filtered state
    /// survives closing.
    /// </summary>
    public override void Close()
    {
        if (this.gameObject.activeSelf)
        {
            this.transform.GetComponent<PanelMoveYEvent>().CloseWithAnmi();
        }
        else
        {
            base.Close();
        }
        contentParent.gameObject.SetActive(false);
        if (IsFiltered == false)
        {
            clickTitleName = -1;
            style = null;
            brand = null;
            material = null;
            series = null;
            price = 0;
            isDescending = true;
            from = 0;
            to = 9999999;

        }
    }

    private void OnDestroy()
    {
        categoryID = -1;
    }
    /// <summary>
    /// Removes every child of `titleParent` except those named "temp", working from the last child
    /// down.
    /// </summary>
    void DestroyParentChild()
    {

        if (titleParent.childCount > 0)
        {
            for (int i = titleParent.childCount - 1; i >= 0; i--)
            {
                if (!titleParent.GetChild(i).name.Equals("temp"))
                {
                    DestroyImmediate(titleParent.GetChild(i).gameObject);
                }

            }
        }
    }



    /// <summary>
    /// Options of one extra attribute. `ExtraConfID` identifies it in `ExtraValue`, and `Values` is
    /// the list shown, with "全部" first.
    /// </summary>
    public class ExtraData
    {
        public int ExtraConfID;
        public List<string> Values;
    }
}
