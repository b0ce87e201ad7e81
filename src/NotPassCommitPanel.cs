/*
 * Shows a shared popup that asks for a rejection reason and reports the result through a callback.
 * The first access to Instance loads the prefab from Resources and keeps it across scene loads,
 * Awake finds the controls, Open resets and wires them, and Close hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NotPassCommitPanel : MonoBehaviour
{
    private static NotPassCommitPanel instance;
    public static NotPassCommitPanel Instance
    {
        get
        {
            if(instance == null)
            {
                GameObject go = Resources.Load<GameObject>("PC/3D/NotPassCommit");
                instance = Instantiate(go).GetComponent<NotPassCommitPanel>();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    private InputField inputField;

    private Button sureBtn;

    private Button cancelBtn;

    void Awake()
    {
        inputField = transform.Find("Alert/InputField").GetComponent<InputField>();
        sureBtn = transform.Find("Alert/SureBtn").GetComponent<Button>();
        cancelBtn = transform.Find("Alert/Cancelbtn").GetComponent<Button>();
    }

    public void Open(Action<bool,string> callback)
    {
        inputField.text = null;
        gameObject.SetActive(true);
        gameObject.GetComponent<CanvasScaler>().scaleFactor = 1;

        // Clearing listeners first stops repeated Open calls from stacking handlers that would
        // call earlier callbacks.
        sureBtn.onClick.RemoveAllListeners();
        cancelBtn.onClick.RemoveAllListeners();

        sureBtn.onClick.AddListener(()=> 
        {
            // An empty reason keeps the panel open and shows a 2.5-second tip instead.
            if (!string.IsNullOrEmpty(inputField.text))
            {
                callback(true, inputField.text);
                Close();
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("请输入否决原因", 2.5f);
            }
        });

        cancelBtn.onClick.AddListener(()=> 
        {
            // Cancel passes false with a null reason.
            callback(false, null);
            Close();
        });
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
