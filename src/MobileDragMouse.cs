/*
 * Handles dragging a room point on mobile. On begin, it flags a dot drag, hides the tip elements,
 * places the magnifier under the house anchor at the pointer and sets up the magnify camera.
 * During a drag with at most one touch, it moves this object to the pointer and keeps the
 * magnifier under it. On end, it clears the flag and hides the magnifier. It then either places
 * the anchor-setting button near the release point or leaves move-anchor mode and passes the
 * release position to the wall drawing tap handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MobileDragMouse : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
        DrawRoomScript.drawRoomScript.IsDragDot = true;
        MobileUIManager.GetWindow<MobileTipPanel>().DragDotTip.SetActive(false);
        MobileUIManager.GetWindow<MobileTipPanel>().FacDragDotTip.SetActive(false);
        if (MobileUIManager.GetWindow<MobileTipPanel>().DragDotPop.activeSelf)
            MobileUIManager.GetWindow<MobileTipPanel>().DragDotPop.SetActive(false);
        MobileUIManager.GetWindow<MobileTipPanel>().FasSetAnchorBtn.gameObject.SetActive(false);
        DrawRoomScript.drawRoomScript.magnifierObj.SetActive(true);
        MobileUIManager.GetWindow<MobileTopBtnPanel>().SimAnc.SetActive(true);
        MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(true);
        // The object is reparented first because the local position set below is computed in the
        // house anchor's space.
        DrawRoomScript.drawRoomScript.magnifierObj.transform.parent = GlobalObject.houseAnchor.transform;
        Vector3 worldpoint = GlobalObject.camera2D.ScreenToWorldPoint(Input.mousePosition);//屏幕坐标->世界坐标
        Vector3 p = GlobalObject.houseAnchor.transform.InverseTransformPoint(worldpoint);//世界坐标->父物体下局部坐标
        Vector2 P = new Vector2(p.x, p.y);
        // x and y follow the pointer, while z is always forced to -200 in anchor space, whatever
        // depth the conversion gave.
        DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(P.x,P.y,-200);
        DrawRoomScript.drawRoomScript.magnifierObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        DragPoingOrWall.current.SetMagnifyCamera();

    }

    public void OnDrag(PointerEventData eventData)
    {
        // With two or more touches, such as a pinch, drag updates are skipped, so the marker and
        // magnifier stay where they were.
        if (Input.touchCount <= 1)
        {
            // This object takes the raw screen position, while the magnifier gets the same pointer
            // converted through camera2D into anchor space.
            transform.position = Input.mousePosition;
            DrawHouseImage.current.ListenDragAtEdgeEvent();
            Vector3 worldpoint = GlobalObject.camera2D.ScreenToWorldPoint(Input.mousePosition);//屏幕坐标->世界坐标
            Vector3 p = GlobalObject.houseAnchor.transform.InverseTransformPoint(worldpoint);//世界坐标->父物体下局部坐标
            Vector2 P = new Vector2(p.x, p.y);
            DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(P.x, P.y, -200);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        DrawRoomScript.drawRoomScript.IsDragDot = false;
        DrawRoomScript.drawRoomScript.magnifierObj.SetActive(false);
        MobileUIManager.GetWindow<MobileTopBtnPanel>().SimAnc.SetActive(false);
        MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(false);
        if (MobileUIManager.GetWindow<MobileTipPanel>().IsFirstFasSet)
        {
            MobileUIManager.GetWindow<MobileTipPanel>().FasSetAnchorBtn.gameObject.SetActive(true);
            // The tip is shown only while the stored counter is 0, 1 or 2. Each showing raises the
            // counter, so the tip stays hidden once it reaches 3.
            if (ZFTools.getMobileFasSetAnchorTipStringStatus() < 3)
            {
                ZFTools.setMobileFasSetAnchorTipStringStatus(ZFTools.getMobileFasSetAnchorTipStringStatus() + 1);
                MobileUIManager.GetWindow<MobileTipPanel>().FasSetAnchorTip.SetActive(true);
            }
            // By default the button sits 100 pixels above the release point. Within 150 pixels of
            // the left or right edge, it moves 130 pixels inward at the release height. Near the
            // top it goes 100 pixels below. Near the bottom it goes 100 pixels above, except when
            // the release is 100 to 150 pixels from a side. Example: on a screen 1080 wide, a
            // release at (1000, 500) is past 930, so the button goes to (870, 500).
            float x = Input.mousePosition.x;
            float y = Input.mousePosition.y + 100;
            if (Input.mousePosition.x > Screen.width - 150)
            {
                x = Input.mousePosition.x - 130;
                y = Input.mousePosition.y;
            }
            else if (Input.mousePosition.x < 150)
            {
                x = Input.mousePosition.x + 130;
                y = Input.mousePosition.y;
            }
            if (Input.mousePosition.y > Screen.height - 150)
            {
                y = Input.mousePosition.y - 100;
            }
            else if (Input.mousePosition.y < 150)
            {
                if (Input.mousePosition.x > Screen.width - 100 || Input.mousePosition.x < 100)
                {
                    y = Input.mousePosition.y + 100;
                }
            }
            MobileUIManager.GetWindow<MobileTipPanel>().FasSetAnchorBtn.transform.position = new Vector3(x, y);
        }
        else
        {
            // Outside first-set mode, the release counts as a tap: move-anchor mode ends,
            // fnStartDrawHouse gets false and tips are removed before the tap handler runs.
            MobileUIManager.GetWindow<MobileTipPanel>().SetMoveAnchor(false);
            CSencesController.Instance.fnStartDrawHouse(false);
            ////完善点位移动手残逻辑
            DrawHouseImage.current.DestoryTip();
            WallCenterLineDrawScript.current.OnTapDrawRoomPoint(Input.mousePosition, true, false,false);
        }
    }
}
