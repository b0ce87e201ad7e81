/*
 * Finds its two buttons by child path in Init: complete confirms the group with an empty argument,
 * desBtn sends "1" to the open/close group call, and both then close the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombinePanel : UIBase
{
    private Button completBtn;
    private Button desBtn;

    public override void Init()
    {
        completBtn = transform.Find("bottom/completeBtn").GetComponent<Button>();
        completBtn.onClick.AddListener(() =>
        {
            CSencesController.Instance.fnAddGroupOK(string.Empty);
            Close();
        });
        desBtn = transform.Find("top/desBtn").GetComponent<Button>();
        desBtn.onClick.AddListener(() =>
        {
            CSencesController.Instance.fnOpenOrCloseAddGroup("1");
            Close();
        });
    }


}
