/*
 * Shows DeleteBtn only while the pointer is over the node; Button and Image are only held as
 * references.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 保存摄像机节点
/// </summary>
public class SaveCameraPrefabNode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Button Button;
    public Button DeleteBtn;
    public Image Image;

    public void OnPointerEnter(PointerEventData eventData)
    {
        DeleteBtn.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        DeleteBtn.gameObject.SetActive(false);
    }
}
