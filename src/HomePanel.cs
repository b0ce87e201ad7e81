/*
 * Start screen with two buttons found by path under "Bttom". Each button closes this panel and
 * opens either the register panel or the sign-in panel through UIManger.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomePanel : UIView
{

    private Button registerBtn;
    private Button LoginBtn;

    public override void Init()
    {

        registerBtn = transform.Find("Bttom/RegisterBtn").GetComponent<Button>();
        registerBtn.onClick.AddListener(() =>
        {
            Close();
            UIManger.Instance.OpenPanel<RegisterPanel>().Open();
        });

        LoginBtn = transform.Find("Bttom/LoginBtn").GetComponent<Button>();
        LoginBtn.onClick.AddListener(() =>
        {
            Close();
            UIManger.Instance.OpenPanel<SignInPanel>().Open();
        });


    }
}
