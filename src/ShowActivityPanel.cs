/*
 * Shows a sequence of activity web pages in the embedded browser, one at a time, each with its
 * title. InitTexture supplies parallel URL and title lists and loads the first; the close button
 * advances to the next page and closes the panel after the last. The button appears once a page
 * stops loading, or at the latest two seconds after Open.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;
//活动页面
using System.Collections.Generic;
public class ShowActivityPanel : UIView
{
    #region  PrivateVariables
    public Button closeBtn;

    public RawImage raw;

    public Text titleText;

    public Browser brower;

    private List<string> urlList;

    private List<string> activityTitle;

    private float elpise;

    #endregion

    #region PublicFields

    /// <summary>
    /// Setting past the last page closes the panel without storing the index; with three URLs,
    /// advancing from 2 to 3 closes it and Close resets the index to 0.
    /// </summary>
    public int CurrentIndex
    {
        get { return currentIndex; }
        private set
        {
            if (value >= ActivityCout)
            {
                Close();
                return;
            }
            else
            {
                brower.Url = urlList[value];
                titleText.text = activityTitle[value];
            }

            currentIndex = value;
           
        }
    }

    private int currentIndex;

    private int ActivityCout { get; set; }

    #endregion


    #region Unity lifecycle

    public override void Init()
    {
        closeBtn.onClick.AddListener(() => { CurrentIndex++; });

        closeBtn.gameObject.SetActive(false);

        brower.onNavStateChange += () => {
            
            closeBtn.gameObject.SetActive(!brower.IsLoadingRaw);
        };

        elpise = 0;
    }

    public override void Open()
    {
        base.Open();

        Updater.Instance.AddFun(UpdateBtnState);
    }

    #endregion



    #region Private Methods

    /// <summary>
    /// Called each frame from Open until two seconds have accumulated, then unregisters itself.
    /// </summary>
    void UpdateBtnState(float timer)
    {
        elpise += timer;
        if (elpise >= 2f)
        {
            if (!closeBtn.gameObject.activeSelf)
            {
                closeBtn.gameObject.SetActive(true);
            }
            elpise = 0;
            Updater.Instance.RemoveFun(UpdateBtnState);
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Both lists must be non-empty and titles at least as long as urls, since index 0 and each
    /// later index read both.
    /// </summary>
    public void InitTexture( List<string> urls, List<string> titles)
    {
        urlList = urls;

        activityTitle = titles;
        brower.Url = urls[0];

        titleText.text = titles[0];

        ActivityCout = urlList.Count;
    }

    public override void Close()
    {
        currentIndex = 0;

        ActivityCout = 0;

        base.Close();
    }

    #endregion
}
