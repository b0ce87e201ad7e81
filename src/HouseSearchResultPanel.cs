/*
 * Shows one community's house-type search results, a page at a time, and turns the chosen result
 * into a new design. Init stores the query and resets paging. Open pauses the scene and requests
 * the stored page. Each Request turns both paging buttons off until CallBack rebuilds the items
 * and sets the buttons by page position. Clicking an item starts Choose, which downloads the
 * layout JSON and hands it to the scan importer or the solution loader. Close lifts the pause and
 * stops running coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The house types found for a community, ten a page. Choosing one loads its layout into the
/// designer as a new design of this user (new GUID, no server ID); back returns to the search.
/// </summary>
public class HouseSearchResultPanel : MonoBehaviour, UIInterface
{
    public Text titleText;
    public Text pageText;
    public Text tipText;
    public Button closeBtn;
    public Button backBtn;
    public Button lastBtn;
    public Button nextBtn;
    public Transform content;
    /// <summary>
    /// Each result is a clone of itemTemplate placed under content.
    /// </summary>
    public GameObject itemTemplate;
    /// <summary>
    /// Where close and back lead when the panel is not one of HouseUIManger's (on phones).
    /// </summary>
    public Action closeAction, backAction;

    /// <summary>
    /// Results asked for per request; also the divisor for the page count in CallBack.
    /// </summary>
    const int PageSize = 10;
    string location;
    string communityName;
    /// <summary>
    /// 1-based page shown or requested. pageCount stays 0 until a response arrives, and Request
    /// reads 0 as no upper limit yet.
    /// </summary>
    int pageIndex = 1;
    int pageCount;
    /// <summary>
    /// Clones for the current page. ClearItems destroys them together before each rebuild.
    /// </summary>
    readonly List<GameObject> items = new List<GameObject>();

    public bool State
    {
        get { return gameObject.activeSelf; }
    }

    public void Initialize()
    {
        // The template stays hidden, so only its clones show as results.
        itemTemplate.SetActive(false);
        closeBtn.onClick.AddListener(() =>
        {
            // Closing first lifts the pause and stops thumbnail loads before the next panel
            // appears.
            Close();
            if (closeAction != null)
                closeAction();
            else
                HouseUIManger.Instance.DrawWay.Open();
        });
        backBtn.onClick.AddListener(() =>
        {
            Close();
            if (backAction != null)
                backAction();
            else
                HouseUIManger.Instance.HouseTypeSearch.Open();
        });
        // Request refuses out-of-range pages, so these listeners need no bounds check.
        lastBtn.onClick.AddListener(() => Request(pageIndex - 1));
        nextBtn.onClick.AddListener(() => Request(pageIndex + 1));
        gameObject.SetActive(false);
    }

    /// <summary>
    /// cityCode is "province-city".
    /// </summary>
    public void Init(string cityCode, string name)
    {
        // Only stores the query; nothing is requested until Open. Resetting pageCount to 0 removes
        // the previous community's page limit.
        location = cityCode;
        communityName = name;
        pageIndex = 1;
        pageCount = 0;
    }

    public void Open()
    {
        ShareMethods.shareMethods.isPauseUnity = true;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        titleText.text = communityName;
        // After Init this starts at page 1. Reopening without Init repeats the last page, because
        // Close does not reset pageIndex.
        Request(pageIndex);
    }

    public void Close()
    {
        ShareMethods.shareMethods.isPauseUnity = false;
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    void Request(int page)
    {
        // Pages below 1 are always refused; pages above pageCount only once a count is known.
        // Example: with 23 records pageCount is 3, so next on page 3 asks for page 4 and is
        // ignored.
        if (page < 1 || (pageCount > 0 && page > pageCount))
        {
            return;
        }
        pageIndex = page;
        // Both buttons stay off until CallBack sets them, so a second page cannot be clicked while
        // one is pending.
        lastBtn.interactable = false;
        nextBtn.interactable = false;
        tipText.text = "正在搜索...";
        MobileController.Instance.personalSolutionJson(location, communityName, pageIndex, PageSize, CallBack);
    }

    void CallBack(bool state, SolutionJsonsReponseResultData data)
    {
        // The response can arrive after the panel was hidden or destroyed. Unity's == reports a
        // destroyed component as null, and the result is then dropped.
        if (this == null || !gameObject.activeSelf)
        {
            return;
        }
        // Items are cleared even on failure, so an error never leaves the previous page's results
        // showing.
        ClearItems();
        if (!state || data == null || !data.IsOperationSuccess || data.Result == null)
        {
            // On failure the paging buttons stay off from Request.
            tipText.text = data != null && !string.IsNullOrEmpty(data.ErrorMessage) ? data.ErrorMessage : "搜索失败，请重试";
            return;
        }
        // The float cast avoids integer division. Example: RecordCount 23 gives ceil(2.3) = 3
        // pages; 0 records gives 0 pages.
        pageCount = Mathf.CeilToInt(data.Result.RecordCount / (float)PageSize);
        // With no pages the label reads 0/0 rather than 1/0.
        pageText.text = string.Format("{0}/{1}", pageCount == 0 ? 0 : pageIndex, pageCount);
        lastBtn.interactable = pageIndex > 1;
        nextBtn.interactable = pageIndex < pageCount;
        // A missing list counts as empty and shows the no-house-type tip.
        List<SolutionJsonsData> list = data.Result.SolutionJsons ?? new List<SolutionJsonsData>();
        tipText.text = list.Count == 0 ? "该小区暂无户型" : string.Empty;
        foreach (SolutionJsonsData solution in list)
        {
            GameObject item = Instantiate(itemTemplate, content);
            item.name = solution.ID.ToString();
            item.SetActive(true);
            item.transform.Find("Text").GetComponent<Text>().text = string.Format("{0} {1}㎡", solution.HouseTypeDescription, solution.FloorAreaSquareMeter);
            // Thumbnails load in the background. Items without an image URL keep the template's
            // image.
            if (!string.IsNullOrEmpty(solution.SolutionSmallImageUrl))
            {
                StartCoroutine(LoadImage(solution.SolutionSmallImageUrl, item.transform.Find("Image").GetComponent<RawImage>()));
            }
            // A local per iteration, captured by the click listener.
            SolutionJsonsData chosen = solution;
            item.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(Choose(chosen)));
            items.Add(item);
        }
    }

    void ClearItems()
    {
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();
    }

    IEnumerator LoadImage(string url, RawImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a download error, or if the item was destroyed meanwhile, the texture is left as it
        // was.
        if (string.IsNullOrEmpty(www.error) && image != null)
        {
            image.texture = www.texture;
        }
    }

    /// <summary>
    /// Downloads the layout JSON (the scanned JSON when the solution has none) and opens it.
    /// </summary>
    IEnumerator Choose(SolutionJsonsData solution)
    {
        // A solution without its own layout URL falls back to the scanned JSON and to the scan
        // importer.
        bool scanned = string.IsNullOrEmpty(solution.SolutionJsonUrl);
        string url = scanned ? solution.ScanedJsonUrl : solution.SolutionJsonUrl;
        if (string.IsNullOrEmpty(url))
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("该户型没有数据", 0);
            yield break;
        }
        ZFTools.OpenLoadingPanel("正在加载户型");
        WWW www = new WWW(url);
        yield return www;
        // The loading panel closes before the result is checked, so both failure toasts show
        // without it.
        ZFTools.CloseLoadingPanel();
        if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("户型下载失败，请重试", 0);
            yield break;
        }
        // The panel closes only once JSON was received; on failure the user stays on the results.
        Close();
        if (scanned)
        {
            DrawRoomScript.drawRoomScript.CreateHouselayoutSolutionByScanningJson(www.text);
            yield break;
        }
        JObject layout = JObject.Parse(www.text);
        // id 0 and a fresh gUID, together with houseLayoutSolutionID 0 below, make the layout load
        // as a new design rather than the searched one.
        layout["id"] = 0;
        layout["gUID"] = Guid.NewGuid().ToString();
        PlayU3DData data = new PlayU3DData
        {
            houseLayoutSolutionID = 0,
            houseLayoutSolutionData = layout.ToString(Formatting.None),
            HouseLayoutSolutionName = solution.CommunityName + solution.HouseTypeDescription,
            ProviderVersion = 1
        };
        // The wrapper goes out as JSON text, with the layout nested inside it as a compact string.
        CSencesController.Instance.EnterSolutionDetails(JsonConvert.SerializeObject(data));
    }
}
