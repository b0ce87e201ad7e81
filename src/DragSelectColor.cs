using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A hue bar: pressing or dragging across it picks the hue under the pointer (left red, through
/// the spectrum, right red again) and colours target.
/// </summary>
public class DragSelectColor : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    public Image target;
    public Action<Color> onColorChanged;

    public void OnPointerDown(PointerEventData eventData)
    {
        Pick(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Pick(eventData);
    }

    void Pick(PointerEventData eventData)
    {
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 local;
        if (rt == null || rt.rect.width <= 0 || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local))
        {
            return;
        }
        float h = Mathf.Clamp01((local.x - rt.rect.xMin) / rt.rect.width);
        Color color = ColorPickController.getPanelColor(h, 1f, 1f);
        if (target != null)
        {
            target.color = color;
        }
        if (onColorChanged != null)
        {
            onColorChanged(color);
        }
    }
}
