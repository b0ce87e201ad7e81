/*
 * Shows a fixed web page in an embedded browser. Init wires the close button and a navigation
 * handler that shows the loading panel while the browser loads and hides it afterwards. Each Open
 * reloads the page by setting the browser's URL.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

public class AbortUsPanel : UIView
{
    public Button closeBtn;
    public Text txtNoRecords;
    public Browser brower;
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            if (this.gameObject.activeSelf)
            {
                // While the panel is active, closing goes through the PanelMoveXEvent slide
                // animation instead of base.Close.
                this.transform.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
            }
            else
            {
                base.Close();
            }
        });
        brower.onNavStateChange += () =>
        {
            if (brower.IsLoadingRaw)
            {
                ZFTools.OpenLoadingPanel("正在加载，请稍候...");
            }
            else
            {
                ZFTools.CloseLoadingPanel();
            }
        };

    }
    public override void Open()
    {
        base.Open();
        brower.Url = "http://api.homedesign.example/about_us.html";
    }
    private void SetUrl(string url)
    {
        brower.Url = url;
    }
}
