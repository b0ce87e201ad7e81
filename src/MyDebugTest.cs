/*
 * Shows one scroll-list button for each apiData entry, and clicking a button fills the input and
 * return fields with that entry's default texts. createAPIUI first destroys existing objects named
 * after the entries, then creates one copy of the template button under the scroll content for
 * each entry. ClickMaterialBg restores the previous button's colors, finds the entry by the
 * clicked object's name and gives the new button the selected colors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyDebugTest : MonoBehaviour
{
    public InputField inputJson;
    public InputField returnJson;
    public Button postJson;
    public Button resetJson;
    public ScrollRect scrollView;
    public Transform scrollContent;
    public GameObject scrollContentBtn;
    private GameObject lastBtn;
    private apiData curApiData;
    private string curunityCallHostStr;
    private string curunityCallHostAPIStr;
    ColorBlock defCB = new ColorBlock();
    ColorBlock selCB = new ColorBlock();
    List<apiData> apiList = new List<apiData>();

    public void createAPIListData()
    {
    }
    void createAPIUI()
    {
        if (apiList != null)
        {
            foreach (var item in apiList)
            {
                // Removes the buttons left by an earlier call before rebuilding. Matching is by
                // name across the whole scene and finds only active objects.
                var deleteObj = GameObject.Find(item.apiName);
                if (deleteObj != null)
                {
                    DestroyImmediate(deleteObj);
                }
            }
            foreach (var item in apiList)
            {
                var uiobj = Instantiate(scrollContentBtn, scrollContent);
                uiobj.SetActive(true);
                // The object name is the key that ClickMaterialBg searches for, so when two
                // entries share an apiName, the first one in the list is always loaded.
                uiobj.name = item.apiName;
                // uiobj is declared inside the loop, so each lambda captures its own button and
                // passes that button to the handler.
                uiobj.GetComponent<Button>().onClick.AddListener(() => { ClickMaterialBg(uiobj); });
                uiobj.GetComponent<Button>().colors = defCB;
                uiobj.GetComponentInChildren<Text>().text = item.apiName;
            }
        }
    }
    void ClickMaterialBg(GameObject go)
    {
        if (lastBtn != null)
            lastBtn.GetComponent<Button>().colors = defCB;
        //seek
        foreach (var dataitem in apiList)
        {
            // The loop stops at the first name match; with no match, both fields keep their
            // current text but the button is still marked as selected.
            if (go.name == dataitem.apiName)
            {
                inputJson.text = dataitem.defInputJson;
                returnJson.text = dataitem.defReturnAPIAndJson;
                break;
            }
        }
        //set
        lastBtn = go;
        lastBtn.GetComponent<Button>().colors = selCB;
    }
    public void callAPI(string name, string jsonValue)
    {
    }

    public void unityCallHost(string apiName, string json)
    {
    }
}
/// <summary>
/// Holds one API entry: its name, which also names its button, and the default texts placed in the
/// two fields when the entry is selected.
/// </summary>
class apiData
{
    public string apiName;
    public string defInputJson;
    public string defReturnAPIAndJson;
}
