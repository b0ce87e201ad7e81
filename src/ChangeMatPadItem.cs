/*
 * A draggable tile in the material list. A drag either scrolls the shared ScrollRect or, with a
 * single moving touch that leaves the UI, shows a floating copy of the tile's image. Dropping that
 * copy over the scene runs the tile's click action. While the copy is visible, camera orbit is
 * switched off through TBOrbit.isrotate on GlobalObject.camera3D, and it is switched back on when
 * the copy hides. ChangeMatPadPageCtl fills DragImage, ScrollRect, ID and the click listener when
 * it creates the tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChangeMatPadItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Button ClickBtn;
    public Image Image;
    public Image LogoImage;
    public Text NameText;
    [HideInInspector]
    public int ID;                                                //材质ID
    /// <summary>
    /// Assigned by the page controller, so every tile it creates shares one floating image. When it
    /// is null, OnDrag does nothing at all, not even scrolling.
    /// </summary>
    public Image DragImage;
    public ScrollRect ScrollRect;

    //开始拖拽
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Begin and end are always forwarded, so the list keeps a consistent drag state even when
        // the middle of the drag was used to drag the tile out.
        ScrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (DragImage != null)
        {
            // Only one touch in the Moved phase can pull the tile out. A mouse, several fingers or
            // a resting finger go to the else branch, which hides the copy and scrolls the list.
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                //触摸设备1
                PointerEventData ped = new PointerEventData(EventSystem.current);
                ped.pressPosition = Input.GetTouch(0).position;
                ped.position = Input.GetTouch(0).position;
                List<RaycastResult> list = new List<RaycastResult>();
                // An empty hit list means the pointer is over no UI element, which is taken to
                // mean it is over the 3D scene.
                EventSystem.current.RaycastAll(eventData, list);
                if (list.Count <= 0)
                {
                    // Runs once, when the pointer first leaves the UI. It stops orbit so the drag
                    // does not turn the camera, and shows a copy of this tile's sprite.
                    if (DragImage.gameObject.activeSelf == false)
                    {
                        GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
                        DragImage.sprite = Image.sprite;
                        DragImage.gameObject.SetActive(true);
                    }
                    // Keeps the copy under the finger on every drag event while it is off the UI.
                    DragImage.transform.position = Input.GetTouch(0).position;
                }
                else
                {
                    // Moving back over the UI hides the copy, restores camera orbit and hands the
                    // drag to the list again.
                    if (DragImage.gameObject.activeSelf)
                    {
                        GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
                    }
                    DragImage.gameObject.SetActive(false);
                    ScrollRect.OnDrag(eventData);
                }
            }
            else
            {
                DragImage.gameObject.SetActive(false);
                ScrollRect.OnDrag(eventData);
            }
        }
    }

    //结束拖拽
    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollRect.OnEndDrag(eventData);
        if (DragImage != null)
        {
            // A drop counts only if the copy was visible when the drag ended, which means the
            // finger had left the UI.
            if (DragImage.gameObject.activeSelf)
            {
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
                DragImage.gameObject.SetActive(false);
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0); //获取第一个触摸
                    if (touch.phase == TouchPhase.Ended)
                    {
                        //触摸设备1
                        PointerEventData ped = new PointerEventData(EventSystem.current);
                        ped.pressPosition = Input.GetTouch(0).position;
                        ped.position = Input.GetTouch(0).position;
                        List<RaycastResult> list = new List<RaycastResult>();
                        EventSystem.current.RaycastAll(eventData, list);
                        // The tile was released over no UI. The scene editor's tap handler runs
                        // first, and then the button's listener. That listener applies this
                        // material to MiniMatNodePanel.CurSelectMat, or shows a prompt if nothing
                        // is selected.
                        if (list.Count <= 0)
                        {
                            EditSculptureFurredCeiling.Instance.onTapFurniture();
                            ClickBtn.onClick.Invoke();
                           
                        }
                    }
                }
            }
        }
    }
}
