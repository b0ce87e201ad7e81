/*
 * Lists product categories and passes the chosen one to ShowSingleProduct. Open asks PCController
 * for the customer's categories. CallBack rebuilds one button per category from the hidden
 * template, and each button calls Pick with its category's ID and name. The all button calls Pick
 * with -1 and an empty name. Pick closes this panel before opening the product panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The catalogue's category list outside the designer: picking one shows its products in
/// ShowSingleProduct; "all" clears the choice.
/// </summary>
public class ClassificationGoods : UIView
{
    public Transform content;
    public GameObject itemTemplate;
    public Button allBtn;
    public Button closeBtn;
    /// <summary>
    /// Buttons built by the last reply; they are destroyed when the next reply arrives, so opening
    /// twice does not duplicate them.
    /// </summary>
    readonly List<GameObject> items = new List<GameObject>();

    public override void Init()
    {
        itemTemplate.SetActive(false);
        closeBtn.onClick.AddListener(Close);
        allBtn.onClick.AddListener(() => Pick(-1, string.Empty));
    }

    public override void Open()
    {
        base.Open();
        // Last sibling draws this panel above its siblings.
        transform.SetAsLastSibling();
        PCController.pcController.personProductCategoryABCs(ZFTools.GetCustomerID(), 1, string.Empty, CallBack);
    }

    void CallBack(bool state, ProductCategoryABCsReposneData data)
    {
        // The reply may arrive after the panel was destroyed or closed; this == null detects a
        // destroyed Unity object.
        if (this == null || !gameObject.activeSelf)
        {
            return;
        }
        if (!state || data == null || !data.IsOperationSuccess || data.Result == null)
        {
            // A null reply shows a fixed text; otherwise the server's ErrorMessage is shown.
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data == null ? "获取分类失败" : data.ErrorMessage, 2.5f);
            return;
        }
        foreach (GameObject go in items)
        {
            Destroy(go);
        }
        items.Clear();
        foreach (ProductCategoryABCs category in data.Result)
        {
            GameObject item = Instantiate(itemTemplate, content);
            item.name = category.ID.ToString();
            item.SetActive(true);
            item.GetComponentInChildren<Text>().text = category.Value;
            // Copied into locals so each listener keeps its own category.
            int id = category.ID;
            string name = category.Value;
            item.GetComponent<Button>().onClick.AddListener(() => Pick(id, name));
            items.Add(item);
        }
    }

    void Pick(int id, string name)
    {
        Close();
        UIManger.Instance.OpenPanel<ShowSingleProduct>().InitCategoryIDS(id, name);
    }
}
