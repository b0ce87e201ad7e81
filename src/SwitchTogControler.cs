using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 开关控制
/// </summary>
public class SwitchTogControler : MonoBehaviour
{
    /// <summary>
    /// 开关
    /// </summary>
    public Toggle toggle;
    /// <summary>
    /// 开启时文字
    /// </summary>
    public GameObject OpenText;
    /// <summary>
    /// 关闭时文字
    /// </summary>
    public GameObject CloseText;
    /// <summary>
    /// 点
    /// </summary>
    public Transform sliderDot;


    /// <summary>
    /// 开关切换
    /// </summary>
    public void switchToggle()
    {
        OpenText.SetActive(toggle.isOn);
        CloseText.SetActive(!toggle.isOn);
        // The dot slides to x = 13 when on and -13 when off, over 0.15 seconds. The text swaps at
        // once, without waiting for the tween.
        float targetX = toggle.isOn ? 13 : -13;
        sliderDot.DOLocalMoveX(targetX,.15f).SetEase(Ease.Flash);
    }
}
