/*
 * Shows a short message over any scene and hides it again after a delay. One instance is kept
 * across scene loads. Each call fades the image and text in and restarts a timer coroutine that
 * calls Close. The fade-out hides the panel only if no new message arrived while it ran.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全局使用确认提示
/// </summary>
public class AlertGlobalTipPanel : MonoBehaviour {

    public static AlertGlobalTipPanel Instance;

    public Text text;

    public Image image;

    public GameObject Tip;

    /// <summary>
    /// Only one timer runs at a time. ShowTipsMessgae stops the previous one first, so a second
    /// message gets its full display time.
    /// </summary>
    Coroutine _coroutine; //作全局Toast消息展示

    /// <summary>
    /// Checked when the fade-out ends. If a new message set it back to true during the 0.5 s fade,
    /// Tip stays active.
    /// </summary>
    bool isOpen; //是否正在显示

    void Awake()
    {
        CheckInit();
    }

    /// <summary>
    /// 检查初始化
    /// </summary>
    private void CheckInit()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // A second copy destroys its own GameObject, so Instance keeps pointing at the first
            // panel.
            Destroy(gameObject);
            return;
        }
    }

    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(gameObject);
        Tip.SetActive(false);
    }

    public void ShowTipsMessgae(string message,float timer = 2.5f)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        if (Tip != null)
        {
            isOpen = true;
            Tip.SetActive(true);
            image.DOFade(0.9f,0.4f);
            text.DOFade(1, 0.4f);
        }

        if (text != null)
        {
            text.text = message;
        }

        // A message shown while another is pending restarts the countdown. For example, at 2.5 s
        // per message, a second call 2 s after the first keeps the tip up for 4.5 s in total.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        _coroutine = StartCoroutine(WaitTimer(timer));
    }

    IEnumerator WaitTimer(float timer)
    {
        yield return new WaitForSeconds(timer);
        Close();
    }

    public void Close()
    {
        isOpen = false;
        if(_coroutine !=null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        text.DOFade(0, 0.5f);
        Tweener mTweening =image.DOFade(0, 0.5f);

        // The fade-in from a newer message sets isOpen to true, and that flag keeps this callback
        // from deactivating the tip.
        mTweening.OnComplete(() =>
         {
             if (isOpen == false)
                 Tip.SetActive(false);
         });
    }
}
