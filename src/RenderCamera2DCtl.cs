/*
 * Scrolling multiplies the plan image's scale, kept between 1 and 4, and dragging moves its
 * anchored position; both then call ClampImage. ResetImage sets the image's size and clears its
 * zoom and offset. littleScale changes only when ResetImage is called with isCenter, and
 * RenderCamera2dAncDrag reads it as the bound for the camera marker.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 渲染面板里的2D户型小图：滚轮缩放、拖动平移，ResetImage 还原到面板大小；太阳标记挂在图上
/// </summary>
public class RenderCamera2DCtl : MonoBehaviour, IScrollHandler, IDragHandler
{
    /// <summary>
    /// 户型图当前所在的显示区域
    /// </summary>
    public RectTransform ContentTrans;
    /// <summary>
    /// 户型图
    /// </summary>
    public RectTransform imageTrans;
    /// <summary>
    /// 户型图在预览区的标准尺寸
    /// </summary>
    public Vector2 StandScale = new Vector2(640, 360);
    /// <summary>
    /// 镜头标记可移动的范围（户型图的显示尺寸）
    /// </summary>
    public Vector2 littleScale = new Vector2(640, 360);
    /// <summary>
    /// 太阳在户型图上的位置标记
    /// </summary>
    public Transform Sun;
    /// <summary>
    /// 太阳标记的显示节点
    /// </summary>
    public Transform SunTrans;

    private const float MinZoom = 1f;
    private const float MaxZoom = 4f;

    /// <summary>
    /// 还原户型图：不缩放、居中；isCenter 时铺满中间的缩略区，否则为标准尺寸
    /// </summary>
    public void ResetImage(bool isCenter)
    {
        if (imageTrans == null)
        {
            return;
        }
        if (isCenter && ContentTrans != null)
        {
            // littleScale follows the image size, so the marker's drag range matches what is
            // shown.
            imageTrans.sizeDelta = ContentTrans.rect.size;
            littleScale = ContentTrans.rect.size;
        }
        else
        {
            imageTrans.sizeDelta = StandScale;
        }
        imageTrans.localScale = Vector3.one;
        imageTrans.anchoredPosition = Vector2.zero;
    }

    public void OnScroll(PointerEventData eventData)
    {
        if (imageTrans == null)
        {
            return;
        }
        // Each scroll step changes the scale by 10%: scale 2 with scrollDelta.y 1 becomes 2.2. The
        // result is clamped to 1..4.
        float zoom = Mathf.Clamp(imageTrans.localScale.x * (1f + eventData.scrollDelta.y * 0.1f), MinZoom, MaxZoom);
        imageTrans.localScale = new Vector3(zoom, zoom, 1f);
        ClampImage();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (imageTrans == null)
        {
            return;
        }
        imageTrans.anchoredPosition += eventData.delta;
        ClampImage();
    }

    // 放大后的图不拖出显示区域
    private void ClampImage()
    {
        // Half the extra size from zooming: 640×360 at scale 2 gives 320×180. At scale 1 it is
        // zero, so the image cannot move.
        Vector2 over = (imageTrans.sizeDelta * imageTrans.localScale.x - imageTrans.sizeDelta) / 2f;
        Vector2 pos = imageTrans.anchoredPosition;
        imageTrans.anchoredPosition = new Vector2(Mathf.Clamp(pos.x, -over.x, over.x), Mathf.Clamp(pos.y, -over.y, over.y));
    }
}
