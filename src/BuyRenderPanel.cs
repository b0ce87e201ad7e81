/*
 * Lets the user pick one of four prices with toggles and shows the chosen price in three labels;
 * the buy button opens the panle popup and closePanel hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyRenderPanel : UIView
{
    public Button closeBtn;
    public Text totalText;
    public Text totalText1;
    public Text totalText2;
    public Toggle toggle1;
    public Toggle toggle2;
    public Toggle toggle3;
    public Toggle toggle4;
    public Button buyBtn;
    public GameObject panle;
    public Button closePanel;
    string temp;
    string tex = "￥";
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
        // Only the switch to on updates the labels; turning a toggle off does nothing.
        toggle1.onValueChanged.AddListener((n) =>
        {
            if (n)

                UpdateText("50");

        });
        toggle2.onValueChanged.AddListener((n) =>
        {
            if (n)

                UpdateText("300");

        });
        toggle3.onValueChanged.AddListener((n) =>
        {
            if (n)
                UpdateText("3000");

        });
        toggle4.onValueChanged.AddListener((n) =>
        {
            if (n)
                UpdateText("5000");

        });
        buyBtn.onClick.AddListener(() =>
        {
            panle.SetActive(true);
        });
        closePanel.onClick.AddListener(() =>
        {
            panle.SetActive(false);
        });
        panle.SetActive(false);
        // Invoking the event runs its listeners without setting toggle1.isOn, so the labels show
        // the first price; Open repeats this each time the panel opens.
        toggle1.onValueChanged.Invoke(true);
    }
    void UpdateText(string str)
    {
        // For "300", the two currency labels read ￥300.00 and totalText2 reads 300.
        totalText.text = tex + str + ".00";
        totalText1.text = tex + str + ".00";
        totalText2.text = str;
    }

    public override void Open()
    {
        base.Open();
        toggle1.onValueChanged.Invoke(true);
    }
}
