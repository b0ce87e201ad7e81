/*
 * Lets the user choose Factory or Dealer; Factory continues to the name panel and Dealer to the
 * address panel, each receiving the choice, and this chooser closes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UltimateIdentityPanel:UIView {
    private Button factoryBtn, dealerBtn;
    public override void Init() {
        factoryBtn = transform.Find("Bg/FactoryBtn").GetComponent<Button>();
        dealerBtn = transform.Find("Bg/DealerBtn").GetComponent<Button>();
        factoryBtn.onClick.AddListener(() =>
        {
            UpdateIdentity(CustomerIdentity.Factory);
        });
        dealerBtn.onClick.AddListener(() =>
        {
            UpdateIdentity(CustomerIdentity.Dealer);
        });
    }

    private void UpdateIdentity(CustomerIdentity type)
    {
        switch (type)
        {
            case CustomerIdentity.Factory:
                UIManger.Instance.OpenPanel<UltimateIdentityName>().Open(type);
                break;
            case CustomerIdentity.Dealer:
                UIManger.Instance.OpenPanel<UltimateIdentityAddressPanel>().Open(type);
                break;
        }
        // Runs for any value, including one matching neither case.
        Close();
    }
}
