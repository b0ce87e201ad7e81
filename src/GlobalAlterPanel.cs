using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The confirmation dialog of the designer and the home page: a message, an optional title, and a
/// cancel and a confirm button. The callback gets true for confirm, false for cancel or close. An
/// empty cancel text hides the cancel button.
/// </summary>
public class GlobalAlterPanel : MonoBehaviour
{
    static GlobalAlterPanel instance;
    public Text titleText;
    public Text contentText;
    public Button cancelBtn;
    public Button sureBtn;
    public Button closeBtn;
    public Text cancelText;
    public Text sureText;
    Action<bool> callBack;

    public static GlobalAlterPanel Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("PC/3D/GlobalAlterPanel"));
                instance = go.GetComponent<GlobalAlterPanel>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        cancelBtn.onClick.AddListener(() => Answer(false));
        closeBtn.onClick.AddListener(() => Answer(false));
        sureBtn.onClick.AddListener(() => Answer(true));
    }

    public void Open(string content, string cancel, string sure, string title, Action<bool> callBack)
    {
        this.callBack = callBack;
        contentText.text = content;
        titleText.text = title;
        titleText.gameObject.SetActive(!string.IsNullOrEmpty(title));
        cancelText.text = cancel;
        cancelBtn.gameObject.SetActive(!string.IsNullOrEmpty(cancel));
        sureText.text = sure;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Closes first, so the callback may open the dialog again.
    /// </summary>
    void Answer(bool state)
    {
        Action<bool> back = callBack;
        callBack = null;
        gameObject.SetActive(false);
        if (back != null)
        {
            back(state);
        }
    }
}
