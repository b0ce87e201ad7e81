using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The suggestion list under a search field: one button per option, made from the "Item"
/// template child; a click hands the option to the callback.
/// </summary>
public class DropDownTemplate : MonoBehaviour
{
    public Transform content;
    public GameObject itemTemplate;
    readonly List<GameObject> items = new List<GameObject>();

    public void AddOptions(List<string> options, Action<string> selectCallBack)
    {
        Clear();
        if (options == null || options.Count == 0)
        {
            Close();
            return;
        }
        itemTemplate.SetActive(false);
        foreach (string option in options)
        {
            GameObject item = Instantiate(itemTemplate, content);
            item.name = option;
            item.SetActive(true);
            item.GetComponentInChildren<Text>(true).text = option; // the list is still hidden here
            string value = option;
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (selectCallBack != null)
                {
                    selectCallBack(value);
                }
            });
            items.Add(item);
        }
        gameObject.SetActive(true);
    }

    void Clear()
    {
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();
    }

    public void Close()
    {
        Clear();
        gameObject.SetActive(false);
    }
}
