/*
 * Factory step of identity setup: keeps the identity passed to Open, and on confirm sends the
 * identity type and then the entered name, opening the home panel only after both succeed. Closing
 * clears the input; the close button returns to the identity chooser.
 */
using UnityEngine;
using UnityEngine.UI;

public class UltimateIdentityName :UIView {

    private Button closeBtn,sureBtn;
    private InputField mInput;
    private const string preFix = "BG/";
    private CustomerIdentity identity;

    public override void Init() {
        base.Init();
        closeBtn = transform.Find(preFix + "closeBtn").GetComponent<Button>();
        sureBtn = transform.Find(preFix + "sureBtn").GetComponent<Button>();
        mInput = transform.Find(preFix + "nameInput").GetComponent<InputField>();
        sureBtn.onClick.AddListener(() =>
        {
            // An empty name only shows a tip and never reaches the server.
            if (!string.IsNullOrEmpty(mInput.text))
            {
                PCController.pcController.personIdentityType((int)identity, (n, data) =>
                {
                    if (n && data.IsOperationSuccess)
                    {
                        PCController.pcController.personIdentityName(mInput.text, (state, TempData) =>
                        {
                            if (state && TempData.IsOperationSuccess)
                            {
                                UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
                                Close();
                            }else{
                                ZFTools.AlertTips(TempData.ErrorMessage,1.5f);
                            }
                            
                        });
                    }else{
                        ZFTools.AlertTips(data.ErrorMessage,1.5f);
                    }
                });
            }else{
                ZFTools.AlertTips("姓名不能为空",1.5f);
            }
            
        });
        closeBtn.onClick.AddListener(() =>
        {
            Close();
            UIManger.Instance.OpenPanel<UltimateIdentityPanel>().Open();
        });
    }

    public void Open(CustomerIdentity tity)
    {
        Open();
        identity = tity;
        // Focuses the input so typing can start at once.
        mInput.Select();
    }

    /// <summary>
    /// Every close, including after a successful submit, empties the name field.
    /// </summary>
    public override void Close() {
        base.Close();
        mInput.text = string.Empty;
    }
  
}
