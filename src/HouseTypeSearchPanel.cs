/*
 * Drives a two-field search dialog: a city field, filled by manual selection, IP lookup or a JSON
 * callback, and a community-name field whose every change queries communities for that city and
 * fills a dropdown with the returned names. Initialize must run once before Open, because it
 * caches the child components and wires every listener. The selection, IP lookup and JSON callback
 * paths each save the city through ZFTools.SetLocateInfo and re-fire the name field's
 * onValueChanged, so the dropdown is refreshed for the new city. Locating runs as two coroutines
 * started together, GetLocalPos and a ten-second StopLocate timeout, and localBtn stays
 * non-interactable while a locate is pending, acting as the in-progress flag. Searching closes the
 * panel and hands the city code and typed name to the result panel.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


public class HouseTypeSearchPanel : MonoBehaviour, UIInterface
{
    private DropDownTemplate dropTemplate;
    public Button closeBtn;
    public Text localInput;
    public InputField searchInput;
    public Button localBtn;
    public Button searchBtn;
    public Button closeCityBtn;
    public Button sureCityBtn;
    public GameObject cityPanel;

    private ReponseResultIPData ipData;
    private OptionSelector optionSelector;    
    /// <summary>
    /// Anchored position of the BG panel captured in Initialize; leaving the city picker,
    /// confirming a city, opening the panel and ending an edit all move BG back here.
    /// </summary>
    private Vector2 adaptPanelOriginPos;
    private RectTransform adaptPanelRt;
    private const float ResoulutionHeight = 720f; 
    /// <summary>
    /// Community records from the last successful query, kept so GetValue can map a dropdown name
    /// back to its record; null until the first success.
    /// </summary>
    public List<CommunityReponseData> Result { get; private set; }

    const string defaultStr = "请定位/选择小区所在城市";
    const string defaultSearchStr = "请输入所在小区名称";

    /// <summary>
    /// City text saved when the picker opens, because the picker clears the field; cancelling
    /// restores it from here.
    /// </summary>
    string currentLocalTxt;
    List<string> results = new List<string>();
    /// <summary>
    /// Name last picked from the dropdown; when the input changes to exactly this name, the query
    /// is skipped so picking does not start a new search. Cleared on Close.
    /// </summary>
    string selectName = string.Empty;
    bool searchBtnState = false;

    public string LocationValue
    {
        get { return localInput.text; }
    }

    public bool SearchBtnState
    {
        get { return searchBtnState; }
        // Keeps the flag and the button's interactable state in step; Update's Enter shortcut
        // reads the button, so this also gates the keyboard search.
        private set
        {
            searchBtnState = value;
            searchBtn.interactable = value;
        }
    }

    public bool State
    {
        get { return gameObject.activeSelf; }
    }

    public void Initialize()
    {
        // Caches the child components that Open and every listener below rely on, so Initialize
        // must precede Open.
        optionSelector = transform.GetComponentInChildren<OptionSelector>();
        optionSelector.Init();
        dropTemplate = transform.GetComponentInChildren<DropDownTemplate>();
        adaptPanelRt = transform.Find("BG").GetComponent<RectTransform>();

        adaptPanelOriginPos = adaptPanelRt.anchoredPosition;
        dropTemplate.gameObject.SetActive(false);
        SearchBtnState = false;
        closeBtn.onClick.AddListener(() => {
            var drawWay = HouseUIManger.Instance.DrawWay;
            drawWay.JsonValue = DrawWayPanel.ShowState.ToString();
            drawWay.Open();
            Close();
        });

        closeCityBtn.onClick.AddListener(() =>
        {
            // Cancel restores the saved text; grey marks the prompt text, black a real city.
            if (currentLocalTxt.Equals(defaultStr))
            {
                localInput.color = ZFTools.GrayColor;
            }
            else
            {
                localInput.color = Color.black;
            }
            localInput.text = currentLocalTxt;
            cityPanel.SetActive(false);
            adaptPanelRt.anchoredPosition = adaptPanelOriginPos;
        });

        sureCityBtn.onClick.AddListener(() =>
        {
            var value = optionSelector.LocalPos;
            localInput.color = Color.black;
            localInput.text = value;
            ZFTools.SetLocateInfo(value);

            // 城市改变重新搜小区名
            searchInput.onValueChanged.Invoke(searchInput.text);
            cityPanel.SetActive(false);
            // A manual choice made during a locate re-enables the button and stops only the
            // timeout; GetLocalPos keeps running and can still overwrite the city when it returns.
            if (!localBtn.interactable)
            {
                localBtn.interactable = true;
                StopCoroutine("StopLocate");
            }
            adaptPanelRt.anchoredPosition = adaptPanelOriginPos;
        });

        EventTriggerListener.Get(localInput.gameObject).onClick = LocalSelectCallBack;
        EventTriggerListener.Get(searchInput.gameObject).onSelect = SearchSelectBack;
        EventTriggerListener.Get(searchInput.gameObject).onDeselect = DeslectBack;

        searchInput.onValueChanged.AddListener(SearchReslutBack);
        searchInput.onEndEdit.AddListener(OnEndEdit);

        localBtn.onClick.AddListener(() =>
        {
            if (ZFTools.IsConnectInternet())
            {
                // Both coroutines are started by name so StopCoroutine(string) elsewhere can
                // cancel them; StopLocate gives up after 10 s if the button is still disabled.
                StartCoroutine("GetLocalPos");
                StartCoroutine("StopLocate");
                localBtn.interactable = false;
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("开始定位", 2);
            }
            else
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("没有检测到网络，请检查网络", 0);
            }
        });
        searchBtn.onClick.AddListener(SearchCallBack);
    }

    /// <summary>
    /// 结束编辑回调
    /// </summary>
    /// <param name="currentInputString">当前输入框的值</param>
    private void OnEndEdit(string currentInputString) {

        // Enables search only for non-empty text.
        SearchBtnState = !string.IsNullOrEmpty(searchInput.text);
        WaitClick();
    }

    // 等待按钮点击完成后，回到原位置
    void WaitClick()
    {
        StartCoroutine(waitClick());
    }

    System.Collections.IEnumerator waitClick()
    {
        yield return new WaitForSeconds(.1f);
        adaptPanelRt.anchoredPosition = adaptPanelOriginPos;
        yield break;
    }

    void SearchReslutBack(string name)
    {
        // 搜索小区输入框值改变回调
        if (!ZFTools.IsConnectInternet())
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("没有检测到网络，请检查网络", 0);
            return;
        }

        // The offline check above runs first, so clearing the field while offline leaves the
        // button state and dropdown as they were.
        if (string.IsNullOrEmpty(name))
        {
            // 小区输入框为空
            SearchBtnState = false;
            dropTemplate.Close();
            return;
        }

        if (string.IsNullOrEmpty(localInput.text) || localInput.text.Equals(defaultStr))
        {
            // 没搜到本地数据
            return;
        }

        // Reaching here means a real city is set, so search is enabled even when the query below
        // is skipped.
        localInput.color = Color.black;
        string local = localInput.text;
        SearchBtnState = true;

        if (selectName.Equals(name))
        {
            // 已选择小区名
            return;
        }

        // Queries by the city text and the partial name; the reply arrives in CallBack.
        PCController.pcController.personalCommunityNames(local, name, CallBack);

    }

    void CallBack(bool state, GetCommunityReponseResultData data)
    {
        // 搜索到小区名
        if (data.IsOperationSuccess)
        {
            var options = new List<string>();
            // Result is replaced only on success, so a failed query leaves the previous records
            // for GetValue.
            Result = data.Result;
            foreach (var item in data.Result)
            {
                options.Add(item.CommunityName);
            }
            dropTemplate.AddOptions(options, selectCallBack);
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
        }
    }

    void selectCallBack(string name)
    {
        // Stored before setting the text, because that assignment fires onValueChanged into
        // SearchReslutBack, which must see the match and skip a new query.
        selectName = name;
        searchInput.text = name;
        dropTemplate.Close();
    }

    private void Update()
    {
        if (searchInput.isFocused)
        {
        }
        // Enter searches only when the button is interactable, that is, when SearchBtnState is
        // true.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if (searchBtn.interactable)
            {
                SearchCallBack();
            }   
        }         
    }

    // 城市选择框点击
    void LocalSelectCallBack(GameObject go)
    {
        // Saves the current city for cancel, clears the field while the picker is open, and lifts
        // BG by half its height, e.g. a panel 600 high moves to y = 300.
        localInput.color = ZFTools.GrayColor;
        currentLocalTxt = localInput.text;
        cityPanel.SetActive(true);
        optionSelector.SetSelectPos(currentLocalTxt);
        localInput.text = string.Empty;
        adaptPanelRt.anchoredPosition = new Vector2(0, adaptPanelRt.sizeDelta.y / 2f);
    }

    //输入框点击
    void SearchSelectBack(GameObject go)
    {
        dropTemplate.Close();
        cityPanel.SetActive(false);
        // The placeholder is blanked while focused; DeslectBack puts it back only if the field is
        // still empty.
        searchInput.placeholder.GetComponent<Text>().text = string.Empty;
        SearchBtnState = !string.IsNullOrEmpty(searchInput.text);
    }

    void DeslectBack(GameObject go)
    {
        if (string.IsNullOrEmpty(searchInput.text))
        {
            searchInput.placeholder.GetComponent<Text>().text = defaultSearchStr;
        }
    }

    void SearchCallBack()
    {
        if (!ZFTools.IsConnectInternet())
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("没有检测到网络，请检查网络", 0);
            return;
        }

        if (string.IsNullOrEmpty(localInput.text) || localInput.text.Equals(defaultStr))
        {
            // 没搜到本地数据
            return;
        }

        // Close runs before the result panel opens, so coroutines stop and isPauseUnity is reset
        // first.
        Close();

        string cityCode = string.Empty;
        string Name = string.Empty;
        // The first two '-'-separated parts become cityCode, e.g. 'A-B' gives 'A-B', while 'A-B-C'
        // gives 'A-B'.
        string[] temp = localInput.text.Split('-');
        cityCode = string.Format("{0}-{1}", temp[0], temp[1]);
        Name = searchInput.text;
        HouseSearchResultPanel SR = HouseUIManger.Instance.HouseResult;
        SR.Init(cityCode, Name);
        SR.Open();
    }

    System.Collections.IEnumerator GetLocalPos()
    {

        string url = "https://restapi.amap.com/v3/ip?key=YOUR_AMAP_KEY&ip="+GetURL();
        // An empty or null address (GetURL returns null on any exception) ends the locate with the
        // failure toast.
        if(string.IsNullOrEmpty(GetURL())){
          FailLocate();
           yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        // Success needs no error and a non-empty body; province and city from the JSON form the
        // 'province-city' text, and any exception while mapping falls back to FailLocate.
        if (www.isDone && string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            try
            {
                var data = LitJson.JsonMapper.ToObject<DataResult>(www.text);
                localInput.color = Color.black;
                localInput.text =string.Format("{0}-{1}",data.province,data.city);
                localBtn.interactable = true;
                ZFTools.SetLocateInfo(localInput.text);
                // 城市改变重新搜小区名
                searchInput.onValueChanged.Invoke(searchInput.text);
            }
            catch (System.Exception)
            {
                FailLocate();
            }
            // A completed reply, parsed or not, stops the timeout so it cannot show a second
            // failure toast.
            StopCoroutine("StopLocate");
        }else{
            FailLocate();
        }
    }

     /// <summary>
        /// 获取外网ip地址
        /// </summary>
        /// <returns></returns>
        private string GetURL() // 获取外网IP地址
        {
            // Blocking download of a page containing the caller's public address; returns the
            // first regex match, an empty string when nothing matches, or null on any exception.
            using (var _webClient = new System.Net.WebClient())
            {
                try
                {
                    _webClient.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    var buffer = _webClient.DownloadData("http://pv.sohu.com/cityjson?ie=utf-8");
                    var temp = Encoding.UTF8.GetString(buffer);
                    _webClient.Dispose();
                    // Takes the first match for a dotted number whose first group has 1 to 3
                    // digits.
                    var storeVal = Regex.Match(temp, @"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}");
                    return storeVal.Value;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

    /// <summary>
    /// Shows the failure toast and, only while a locate is in progress (button disabled), stops the
    /// timeout and re-enables the button.
    /// </summary>
    void FailLocate(){
         CSencesController.Instance.fnNewAlertCommonToast3DToIOS("定位失败，请重新定位或手动选择", 0);
                if (!localBtn.interactable)
                {
                    StopCoroutine("StopLocate");
                    localBtn.interactable = true;
                }
    }

    public void Open()
    {
        // Each open resets the panel: the saved city if one exists, else the grey prompt, an empty
        // name field, the picker hidden, BG in place, search disabled and the dropdown closed.
        ShareMethods.shareMethods.isPauseUnity = true;
        optionSelector.BackPos();
        gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(ZFTools.GetLocateInfo))
        {
            localInput.color = Color.black;
            localInput.text = ZFTools.GetLocateInfo;
        }
        else
        {
            localInput.color = ZFTools.GrayColor;
            localInput.text = defaultStr;
        }

        searchInput.text = string.Empty;
        cityPanel.SetActive(false);
        adaptPanelRt.anchoredPosition = adaptPanelOriginPos;            
        SearchBtnState = false;
        dropTemplate.Close();
        searchInput.keyboardType = TouchScreenKeyboardType.Search;
        searchInput.placeholder.GetComponent<Text>().text = defaultSearchStr;

    }

    public void Close()
    {
        ShareMethods.shareMethods.isPauseUnity = false;
        // Stopping all coroutines cancels any locate in progress, so the button is re-enabled here
        // directly.
        results.Clear();
        StopAllCoroutines();
        localBtn.interactable = true;
        selectName = string.Empty;
        gameObject.SetActive(false);
        cityPanel.SetActive(false);
    }

    /// <summary>
    /// Linear search of Result for the first exact name match; returns null when Result is null or
    /// no name matches.
    /// </summary>
    private CommunityReponseData GetValue(string name)
    {
        CommunityReponseData data = null;
        if (Result != null)
        {
            foreach (var item in Result)
            {
                if (item.CommunityName.Equals(name))
                {
                    data = item;
                    break;
                }
            }
        }
        return data;
    }

    /// <summary>
    /// Takes a location result as JSON; a success sets 'province-city' like the IP path and re-runs
    /// the name search. Empty JSON only ends the locate state, which every call does: timeout
    /// stopped, button re-enabled.
    /// </summary>
    public void GeteLocalPos(string json)
    {
        if (!string.IsNullOrEmpty(json))
        {
            var data = LitJson.JsonMapper.ToObject<ReturnMobileLocationData>(json);
            if (data.IsOperationSuccess)
            {
                localInput.color = Color.black;
                var tempText = string.Format("{0}-{1}", data.MobileLocationData.ProvienceName, data.MobileLocationData.CityName);
                localInput.text = tempText;
                ZFTools.SetLocateInfo(localInput.text);

                // 城市改变重新搜小区名
                searchInput.onValueChanged.Invoke(searchInput.text);
            }
            else
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
            }
        }

        if (!localBtn.interactable)
        {
            StopCoroutine("StopLocate");
            localBtn.interactable = true;
        }

    }

    /// <summary>
    /// Timeout partner of GetLocalPos: after 10 s, a still-disabled button means the lookup has not
    /// finished, so it is stopped, the button re-enabled and a failure toast shown.
    /// </summary>
    System.Collections.IEnumerator StopLocate()
    {

        yield return new WaitForSeconds(10f);
        if (!localBtn.interactable)
        {
            StopCoroutine("GetLocalPos");
            localBtn.interactable = true;
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("定位失败，请重新定位", 0);
        }
    }

    bool ISMath(string str)
    {
        Regex reg = new Regex("^[一-龥_a-zA-Z0-9-]+$");
        return reg.IsMatch(str);
    }

}



/// <summary>
/// Fields filled by name from the IP-lookup JSON; GetLocalPos reads only province and city.
/// </summary>
public class DataResult
{
    public string status;

    public string info;

    public string infocode;

    public string province;

    public string city;

    public string adcode;

    public string rectangle;
}
