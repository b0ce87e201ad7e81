/*
 * Turns a dial by dragging the pointer around its screen centre and reports each new whole-degree
 * angle through RotationAngleHandle. Begin records the pointer's angle and the dial's z rotation.
 * Each drag sets the dial to that start plus the pointer's signed turn, rounded and wrapped into 0
 * to under 360, and fires the event when the value changes.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 面板上的旋转转盘：绕转盘中心拖动，转盘跟着转，并把转到的角度（0~360 整度）交给面板旋转产品
/// </summary>
public class DragRotationProduct : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action<float> RotationAngleHandle;

    private float beginPointerAngle;
    private float beginDialAngle;
    private float lastAngle = -1f;

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginPointerAngle = PointerAngle(eventData);
        beginDialAngle = transform.localEulerAngles.z;
        // Seeded with the dial's current whole angle, so a drag that does not change it fires
        // nothing. Example: 359.6 rounds to 360, which becomes 0.
        lastAngle = Mathf.Round(beginDialAngle) % 360f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // 转盘角度 = 开始时的角度 + 指针绕中心转过的角度
        float angle = beginDialAngle + Mathf.DeltaAngle(beginPointerAngle, PointerAngle(eventData));
        // Example: dial starts at 350 and pointer at 170, pointer now at -170. DeltaAngle gives
        // 20, 350 + 20 = 370, and Repeat gives 10.
        angle = Mathf.Repeat(Mathf.Round(angle), 360f);
        transform.localEulerAngles = new Vector3(0, 0, angle);
        if (angle != lastAngle)
        {
            lastAngle = angle;
            if (RotationAngleHandle != null)
            {
                RotationAngleHandle(angle);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // -1 matches no wrapped angle; OnBeginDrag seeds it again anyway.
        lastAngle = -1f;
    }

    // 指针相对转盘中心的屏幕角度（度，逆时针为正）
    private float PointerAngle(PointerEventData eventData)
    {
        Vector2 center = RectTransformUtility.WorldToScreenPoint(eventData.pressEventCamera, transform.position);
        Vector2 dir = eventData.position - center;
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    }
}
