/*
 * Resizes the preview panel by dragging. The pointer's offset from the drag start is subtracted
 * from the starting size, so moving left or down grows the panel, and the result is clamped
 * between 242x136 and 640x360. The right-hand panels lose exactly the height the preview gains,
 * and CameraViewRec is sized to cover the panel at 16:9. A global drag setting is switched off at
 * begin and on again at end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class RenderLiteCamScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform panelRectTransform;
    public RenderCamera2DCtl renderCamera2DCtl;
    public RectTransform CameraViewRec;
    public RectTransform RightPanelTrans;
    public RectTransform LightRightPanelTrans;
    private Vector2 originalLocalPointerPosition;
    private Vector2 originalSizeDelta;
    private Vector2 originalRightSizeDelta;

    private Vector2 minSize = new Vector2(242,136);
    private Vector2 maxSize = new Vector2(640,360);

    public void OnBeginDrag(PointerEventData eventData)
    {
        CUserInterface.userInterface.fnCancelDragEnabled_False();
        originalSizeDelta = panelRectTransform.sizeDelta;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, eventData.position, eventData.pressEventCamera, out originalLocalPointerPosition);
        originalRightSizeDelta = RightPanelTrans.sizeDelta;
    }

    public void OnDrag(PointerEventData data)
    {
        if (panelRectTransform == null || RightPanelTrans == null)
            return;

        Vector2 localPointerPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out localPointerPosition);
        Vector3 offsetToOriginal = localPointerPosition - originalLocalPointerPosition;

        // Negating the offset means dragging 50 units left adds 50 to the width.
        Vector2 outv2 = this.originalSizeDelta + new Vector2(-offsetToOriginal.x, -offsetToOriginal.y);
        if(outv2.y < this.minSize.y)
        {
            outv2.y = this.minSize.y;
        }
        else if(outv2.y > this.maxSize.y)
        {
            outv2.y = this.maxSize.y;
        }

        if (outv2.x < this.minSize.x)
        {
            outv2.x = this.minSize.x;
        }
        else if (outv2.x > this.maxSize.x)
        {
            outv2.x = this.maxSize.x;
        }


        panelRectTransform.sizeDelta = outv2;

        // If the panel grows 40 taller, both right-hand panels become 40 shorter, measured from
        // their sizes at drag start.
        float curPrPsY = originalRightSizeDelta.y - (panelRectTransform.sizeDelta.y - originalSizeDelta.y);

        RightPanelTrans.sizeDelta = new Vector2(originalRightSizeDelta.x, curPrPsY);
        LightRightPanelTrans.sizeDelta = new Vector2(originalRightSizeDelta.x, curPrPsY);

        Vector2 finallSd = new Vector2();

        // Chooses the larger 16:9 size that covers the panel: a height of 200 gives a width of
        // about 355.6, which beats a panel width of 300, so the result is (355.6, 200).
        if (1920 * outv2.y / 1080 > outv2.x)
        {
            finallSd = new Vector2(1920 * outv2.y / 1080, outv2.y);
        }
        else
        {
            finallSd = new Vector2(outv2.x, 1080 * outv2.x / 1920);
        }
        // Camera scales are updated, and ResetImage is called at drag end, only when SwitchCamera
        // is false.
        if (!UIBaseManger.GetWindow<RenderImagePanel>().SwitchCamera)
        {
            renderCamera2DCtl.StandScale = finallSd;
            renderCamera2DCtl.littleScale = finallSd;
        }

        CameraViewRec.sizeDelta = finallSd;
    }
    public void OnEndDrag(PointerEventData data)
    {
        CUserInterface.userInterface.fnCancelDragEnabled_True();
        if (!UIBaseManger.GetWindow<RenderImagePanel>().SwitchCamera)
        {
            renderCamera2DCtl.ResetImage(false);
        }
    }
}
