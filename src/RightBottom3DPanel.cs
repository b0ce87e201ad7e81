/*
 * Wires the six buttons of the 3D function menu. Every button except capture first switches
 * MenuTog off, then opens a window or calls CUserInterface. Update also switches the menu off when
 * the left mouse button is pressed outside any UI element.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 3D功能面板
/// </summary>
public class RightBottom3DPanel : MonoBehaviour
{
    public Button renderBtn, GeneratePanoBtn, captureBtn, libraryBtn, saveBtn, quotaionBtn;
    public Toggle MenuTog;

    private void Start()
    {
        renderBtn.onClick.AddListener(delegate ()
        {
            MenuTog.isOn = false;      
            // Rendering has two gates: with no network a tip is shown, and with a network only VIP
            // users get the RenderImagePanel, while others are sent to VipPanel.
            if (ZFTools.IsConnectInternet())
            {
                if (ZFTools.IsVip)
                {
                    UIBaseManger.GetWindow<RenderImagePanel>().Open("Normal");
                }
                else
                {
                    VipPanel.Instance.Open(() => { });
                }
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有检查到网络，请检查网络", 2.5f);
                return;
            }
        });
        GeneratePanoBtn.onClick.AddListener(delegate ()
        {
            MenuTog.isOn = false;
            UIBaseManger.GetWindow<GenerateKrPanoNavUrlPanel>().Open(string.Empty);
        });
        captureBtn.onClick.AddListener(delegate () {
            // Capture leaves MenuTog as it is and only hides alerts before calling the capture
            // routine.
            ZFTools.HideAlert();
            CUserInterface.userInterface.fnProCaptureEffectPicture(string.Empty);
        });
        libraryBtn.onClick.AddListener(delegate ()
        {
            MenuTog.isOn = false;
            UIBaseManger.GetWindow<PictureLibraryPanel>().Open(string.Empty);
        });
        saveBtn.onClick.AddListener(delegate ()
        {
            MenuTog.isOn = false;
            // saveStatus is set to 1 before the save call, so the save starts with that status
            // already in place.
            PCController.saveStatus = 1;
            SaveDataBaseDto save = new SaveDataBaseDto(1, 1);
            CUserInterface.userInterface.fnModifySaveDataBase(save.toJsonStr());
        });
        quotaionBtn.onClick.AddListener(delegate () {
            MenuTog.isOn = false;
            CUserInterface.userInterface.fnGetPrintData();
        });
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (this.gameObject.activeSelf)
            {
                // A click over UI leaves the menu open, so the menu's own buttons still receive
                // their clicks.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    MenuTog.isOn = false;
                }
            }
        }
    }
}
