/*
 * Tints the Text to ChangeColor over 0.1 s while the pointer is over this object, and tweens back
 * to OrginColor on exit or when ResetColor is called.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TextColorAnimiEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text text;
    public Color OrginColor;
    public Color ChangeColor;
    public void OnPointerEnter(PointerEventData eventData)
    {

        text.DOColor(ChangeColor, 0.1f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        text.DOColor(OrginColor, 0.1f);
    }

    /// <summary>
    /// 跳转面板之前重置文字颜色
    /// </summary>
    public void ResetColor()
    {
        text.DOColor(OrginColor,0.1f);
    }
}
