using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Plan thumbnail button that reports its index on click and swaps sprites for the selected state.
/// </summary>
public class SolutionButtonNode : MonoBehaviour
{
    /// <summary>
    /// 点击回调
    /// </summary>
    public Action<int> CallBack;
    /// <summary>
    /// 选中回调
    /// </summary>
    public Action<int, bool> SelectCallBack;

    /// <summary>
    /// 索引
    /// </summary>
    public int index;

    /// <summary>
    /// 本体
    /// </summary>
    public GameObject item;

    /// <summary>
    /// 缩略图
    /// </summary>
    public Image ImageShow;

    /// <summary>
    /// 加载动画
    /// </summary>
    public GameObject Loading;

    /// <summary>
    /// 按钮
    /// </summary>
    public Button button;

    /// <summary>
    /// 选中的方案图
    /// </summary>
    public Image selectImage;

    /// <summary>
    /// 时间文本
    /// </summary>
    public Text timerText;

    /// <summary>
    /// 名称文本
    /// </summary>
    public Text nameText;
    /// <summary>
    /// 范围文本
    /// </summary>
    public Text rangeText;

    public Sprite defautSprite;
    public Sprite selectSprite;

    /// <summary>
    /// 按钮是否选中
    /// </summary>
    public bool State {

        get { return state; }

        private set
        {
            // A repeated value returns early, so the sprite is only set on a change.
            if (state == value)
                return;
            state = value;
            if (!value)
            {
                selectImage.sprite = defautSprite;
            }
            else
            {
                selectImage.sprite = selectSprite;
            }
        }
    }
    private bool state;

    /// <summary>
    /// 方案选中图片状态
    /// </summary>
    /// <param name="flag"></param>
    public void SelectImageState(bool flag)
    {
        selectImage.gameObject.SetActive(flag);
        // Always resets the selection, whether the marker is shown or hidden.
        State = false;
    }

    void Start()
    {
        item = transform.gameObject;
        // The listener is added once in Start, so CallBack can be replaced at any time without
        // adding more listeners.
        button.onClick.AddListener(() =>
        {
            if(CallBack!=null)
                CallBack(index);
        });
    }
}
