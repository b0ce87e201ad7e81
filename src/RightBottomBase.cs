using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 2D view's pop-up menu at the bottom right: save, the picture library and the quotation.
/// RightBottomPanel calls Init each time the menu opens.
/// </summary>
public class RightBottomBase : MonoBehaviour
{
    public Button saveBtn, libraryBtn, quotaionBtn;
    public Toggle MenuTog;

    /// <summary>
    /// Each action first folds the menu. The listeners are set anew, so repeated calls add none.
    /// </summary>
    public void Init()
    {
        saveBtn.onClick.RemoveAllListeners();
        saveBtn.onClick.AddListener(() =>
        {
            MenuTog.isOn = false;
            UIBaseManger.GetWindow<TopOpratePanel>().saveBtnAction();
        });
        libraryBtn.onClick.RemoveAllListeners();
        libraryBtn.onClick.AddListener(() =>
        {
            MenuTog.isOn = false;
            UIBaseManger.GetWindow<PictureLibraryPanel>().Open(string.Empty);
        });
        quotaionBtn.onClick.RemoveAllListeners();
        quotaionBtn.onClick.AddListener(() =>
        {
            MenuTog.isOn = false;
            CUserInterface.userInterface.fnGetPrintData();
        });
        // Saving is offered only while no save is running.
        saveBtn.interactable = UIBaseManger.GetWindow<TopOpratePanel>().planeSaveBtn.interactable;
    }
}
