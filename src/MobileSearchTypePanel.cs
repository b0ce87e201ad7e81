/*
 * Lets the user find a community in the city the phone reports. localBtn asks the host for the
 * location, and GeteLocalPos shows it in localText and stores it through ZFTools. Each edit of
 * searchInput asks MobileController for matching community names and lists them in dropTemplate.
 * Search passes the location and the typed name to resultPanel and hides this panel. The result
 * panel's close opens MobileDrawWay and its back reopens this panel, so the panel's state must
 * survive being closed and reopened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The phone's house-type search: the city comes from the phone's location (asked of the host by
/// localBtn, answered through GeteLocalPos), the community name is typed with suggestions, and the
/// search opens the result list.
/// </summary>
public class MobileSearchTypePanel : MobileUIBase
{
    public Button localBtn;
    public Text localText;
    public InputField searchInput;
    public Button searchBtn;
    public Button closeBtn;
    public DropDownTemplate dropTemplate;
    public HouseSearchResultPanel resultPanel;
    string selectName = string.Empty;

    public override void Init()
    {
        resultPanel.Initialize();
        // The result panel calls these delegates later. They must be set here, before the panel
        // can be opened from Search.
        resultPanel.closeAction = () => MobileUIManager.GetWindow<MobileDrawWay>().Open();
        resultPanel.backAction = Open;
        localBtn.onClick.AddListener(() =>
        {
            // The button stays disabled until GeteLocalPos runs, which enables it again first of
            // all, even for an empty or failed answer. Repeated taps therefore start no new
            // request while one is waiting.
            localBtn.interactable = false;
            CUserInterface.StartLocation("1");
        });
        searchInput.onValueChanged.AddListener(Suggest);
        searchBtn.onClick.AddListener(Search);
        closeBtn.onClick.AddListener(() =>
        {
            Close();
            MobileUIManager.GetWindow<MobileDrawWay>().Open();
        });
    }

    public override void Open()
    {
        base.Open();
        // The location stored from an earlier answer is shown again. A null stored value becomes
        // an empty string, which Suggest and Search both treat as not located yet.
        localText.text = string.IsNullOrEmpty(ZFTools.GetLocateInfo) ? string.Empty : ZFTools.GetLocateInfo;
        searchInput.text = string.Empty;
        // The suggestion list from a previous visit is closed because searchInput has just been
        // cleared.
        dropTemplate.Close();
    }

    /// <summary>
    /// The host's location answer: {"IsOperationSuccess":..,"MobileLocationData":{...}}.
    /// </summary>
    public void GeteLocalPos(string json)
    {
        // The button is enabled again before any early return, so a failed or empty answer still
        // lets the user retry.
        localBtn.interactable = true;
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        ReturnMobileLocationData data = LitJson.JsonMapper.ToObject<ReturnMobileLocationData>(json);
        if (!data.IsOperationSuccess)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage, 0);
            return;
        }
        // It is kept as "province-city". OptionSelector reads the stored value back through
        // ZFTools.GetLocateInfo and splits it on '-'. For example, province A and city B give
        // "A-B".
        localText.text = string.Format("{0}-{1}", data.MobileLocationData.ProvienceName, data.MobileLocationData.CityName);
        ZFTools.SetLocateInfo(localText.text);
        // Text typed before the location arrived is looked up now, because Suggest skips lookups
        // while localText is empty.
        Suggest(searchInput.text);
    }

    void Suggest(string name)
    {
        // The name == selectName check matters because a picked suggestion is written into
        // searchInput, which fires onValueChanged again. Without the check, that write would start
        // another lookup and reopen the list.
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(localText.text) || name == selectName)
        {
            dropTemplate.Close();
            return;
        }
        MobileController.Instance.personalCommunityNames(localText.text, name, (ok, data) =>
        {
            // A failed lookup leaves whatever list is showing unchanged; nothing is cleared.
            if (!ok || data == null || !data.IsOperationSuccess || data.Result == null)
            {
                return;
            }
            List<string> names = data.Result.ConvertAll(c => c.CommunityName);
            dropTemplate.AddOptions(names, picked =>
            {
                // selectName is set before searchInput.text so that the onValueChanged this
                // assignment triggers matches it in Suggest.
                selectName = picked;
                searchInput.text = picked;
                dropTemplate.Close();
            });
        });
    }

    void Search()
    {
        if (string.IsNullOrEmpty(localText.text) || string.IsNullOrEmpty(searchInput.text))
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先定位并输入小区名称", 0);
            return;
        }
        // This panel is closed before the result panel opens; the result panel's backAction
        // reopens it.
        Close();
        resultPanel.Init(localText.text, searchInput.text);
        resultPanel.Open();
    }
}
