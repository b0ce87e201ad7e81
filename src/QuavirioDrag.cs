/*
 * Handles pressing and dragging on a straight segment's two end handles, on its body and on its
 * length label in an NGUI scene, keeping the segment's middle object, rotation, background sprite
 * and length label in step with the ends. OnPress starts a drag by building a camera-facing plane
 * through the hit point, enlarging the handle and showing a magnifier for end handles, or opening
 * number entry for the label. On release it hides those again and, for end handles, opens number
 * entry. OnDrag moves the grabbed end to the pointer and then calls RefreshBGAngle, or moves the
 * whole segment by pointer deltas. The ends, middle object and helpers are static GlobalObject and
 * DrawRoomScript references, so every instance acts on the same pair of ends. beginDrag makes the
 * first drag event after a press only record the pointer.
 */
using System;

using UnityEngine;

public class QuavirioDrag : MonoBehaviour
{
    /// <summary>
    /// Tells RefreshBGAngle which end it may snap and clamp; def, used by ChangePos, moves neither
    /// end and only re-centres and re-rotates the segment.
    /// </summary>
    enum quavirioDragType
    {
        /// <summary>
        /// 默认
        /// </summary>
        def,
        /// <summary>
        /// 拖动左点
        /// </summary>
        dragLeft,
        /// <summary>
        /// 拖动右点
        /// </summary>
        dragRight
    }

    /// <summary>
    /// Transform that OnDrag moves; each press sets it to this object's own transform.
    /// </summary>
    Transform target;

    /// <summary>
    /// Plane facing the UI camera through the press hit point; OnDrag uses it only as a raycast
    /// gate, while positions come from ScreenToWorldPoint.
    /// </summary>
    Plane referencePlane;

    bool isPressed;

    /// <summary>
    /// Length label; its child 0 must carry a UITexture and child 1 a UILabel, because all three
    /// are recoloured together here.
    /// </summary>
    public GameObject CurrentLength;
    /// <summary>
    /// False until the first OnDrag after a press, and reset on release, so each drag starts by
    /// recording the pointer instead of moving.
    /// </summary>
    bool beginDrag;
    
    private Vector3 scale = Vector3.one;
    /// <summary>
    /// Press hit point, used as the point the reference plane passes through.
    /// </summary>
    private Vector3 mLastPos = Vector3.zero;
    /// <summary>
    /// Pointer world position from the previous drag event; the difference to the current one is
    /// the per-event move for whole-segment drags.
    /// </summary>
    Vector3 _tempV3 = Vector3.zero;

    Vector2 n_pos = new Vector2();
    void OnMouseUp()
    {
    }
    /// <summary>
    /// NGUI calls this with true on press and false on release; the object's name decides whether
    /// it acts as left end, right end, length label or body.
    /// </summary>
    void OnPress(bool pressed)
    {
        // Both presses and releases are ignored while the tip window exists and the top panel's
        // guide object is active.
        if (MobileUIManager.GetWindow<MobileTipPanel>() != null
            && MobileUIManager.GetWindow<MobileTopBtnPanel>().MobileFasGuid != null
            && MobileUIManager.GetWindow<MobileTopBtnPanel>().MobileFasGuid.activeSelf)
        {
            return;
        }
        
        isPressed = pressed;
        if (pressed)
        {
            // The label, its icon and its second label turn black while held; SetLength turns them
            // brand green and its first callback back to black.
            CurrentLength.GetComponent<UILabel>().color = Color.black;
            
            CurrentLength.transform.GetChild(0).GetComponent<UITexture>().color = Color.black;
            CurrentLength.transform.GetChild(1).GetComponent<UILabel>().color = Color.black;
            
            // An entry panel still open from an earlier SetLength is closed before the new press
            // takes effect.
            if (InputNumberPanel.Instance != null && InputNumberPanel.Instance.gameObject != null && InputNumberPanel.Instance.gameObject.activeSelf)
            {
                InputNumberPanel.Instance.Close(false);
            }
            // Phones only: hide the tip and stop its Animator so the hidden tip is not animated.
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
            {
                MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.SetActive(false);
                if (MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.GetComponent<Animator>().enabled)
                {
                    MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.GetComponent<Animator>().enabled = false;
                }
            }
            
            mLastPos = UICamera.lastHit.point;
            Transform t1 = UICamera.currentCamera.transform;
            // The normal is the camera's back direction, so the plane faces the camera and passes
            // through the hit point.
            referencePlane = new UnityEngine.Plane(t1.rotation * Vector3.back, mLastPos);
            target = transform;
            // Roles are picked by name substring in this order, so a name containing
            // "LeftDragPoint" is treated as the left end even if it also matches a later test.
            if (this.name.Contains("LeftDragPoint"))
            {
                if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
                {
                    MobileUIManager.GetWindow<MobileTipPanel>().SliderHandOver = true;
                    MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.SetActive(false);
                }
                
                // During a drag the handle is enlarged to 15 by 50 at depth 3; release shrinks it
                // to zero size and sets depth 1.
                GetComponent<UISprite>().GetComponent<UIWidget>().depth = 3;
                GetComponent<UISprite>().GetComponent<UIWidget>().width = 15;
                GetComponent<UISprite>().GetComponent<UIWidget>().height = 50;

                DrawRoomScript.drawRoomScript.magnifierObj.SetActive(true);
                
                if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
                {
                    MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(true);
                }
                // The magnifier is reparented to the handle's parent so it can copy the handle's
                // local x and y; z -200 sets its depth.
                DrawRoomScript.drawRoomScript.magnifierObj.transform.parent = transform.parent;
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -200);
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localScale = new Vector3(1, 1, 1);
                // Called after the magnifier is placed, so it works from the new position.
                DragPoingOrWall.current.SetMagnifyCamera();
            }
            else if (this.name.Contains("RightDragPoint"))
            {
                // Same setup as the left end; only the name test differs.
                GetComponent<UISprite>().GetComponent<UIWidget>().depth = 3;
                if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
                {
                    MobileUIManager.GetWindow<MobileTipPanel>().SliderHandOver = true;
                    MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.SetActive(false);
                }
                GetComponent<UISprite>().GetComponent<UIWidget>().width = 15;
                GetComponent<UISprite>().GetComponent<UIWidget>().height = 50;
                DrawRoomScript.drawRoomScript.magnifierObj.SetActive(true);
                
                if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
                {
                    MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(true);
                }
                DrawRoomScript.drawRoomScript.magnifierObj.transform.parent = transform.parent;
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -200);
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localScale = new Vector3(1, 1, 1);
                DragPoingOrWall.current.SetMagnifyCamera();
            }
            else if (this.name.Contains("lenthbg"))
            {
                // A press on the length label opens number entry at once, and OnDrag ignores this
                // object.
                SetLength();
            }
            else
            {

                // Any other object, such as the body, only hides the slider hand hint.
                if (MobileUIManager.GetWindow<MobileTipPanel>() != null
                    && MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand != null
                    && MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.activeSelf)
                {
                    MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.SetActive(false);
                }
            }
            // Set for every kind of press, including the label; release clears it.
            DrawRoomScript.drawRoomScript.isLinmoDrag = true;
        }
        else
        {

            // The reference line is parked at (10000, 10000) after release; RefreshBGAngle moves
            // it onto the dragged end during drags.
            GlobalObject.Linmo_ReferenceLineY.transform.localPosition = new Vector3(10000, 10000, -10);
            DrawRoomScript.drawRoomScript.isLinmoDrag = false;
            DrawRoomScript.drawRoomScript.magnifierObj.SetActive(false);
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
            {
                MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.SetActive(true);
                setFascimileTip();
            }
            // Collapses the handle sprite to zero size until the next press enlarges it.
            if (GetComponent<UISprite>() != null)
            {
                GetComponent<UISprite>().GetComponent<UIWidget>().width = 0;
                GetComponent<UISprite>().GetComponent<UIWidget>().height = 0;
            }
            
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
            {
                MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(false);
                // For objects whose name contains "Quavirio", the slider hand hint is shown over
                // the right end's screen position until an end-handle press on a phone sets
                // SliderHandOver.
                if (this.name.Contains("Quavirio"))
                {
                    if (!MobileUIManager.GetWindow<MobileTipPanel>().SliderHandOver)
                    {
                        MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.transform.parent.position = GlobalObject.camera2D.WorldToScreenPoint(GlobalObject.rightDragPointObj.transform.position);
                        MobileUIManager.GetWindow<MobileTipPanel>().FasSliderHand.SetActive(true);
                    }
                }

            }
            // Each end-handle release opens number entry for the length after restoring depth 1.
            if (this.name.Contains("LeftDragPoint") || this.name.Contains("RightDragPoint"))
            {
                GetComponent<UISprite>().GetComponent<UIWidget>().depth = 1;

                SetLength();
            }

            // Makes the next drag start by recording the pointer again.
            beginDrag = false;

        }
    }


    /// <summary>
    /// Places the tip 150 pixels above the higher end's screen point, centred between the ends and
    /// kept at least 400 pixels from each screen edge. Example: ends at screen x 100 and 300, y 500
    /// and 700 give x 200, clamped to 400, and y 850; the "angle" child then moves to local x -600.
    /// </summary>
    private void setFascimileTip()
    {
        var leftPos = GlobalObject.camera2D.WorldToScreenPoint(GlobalObject.leftDragPointObj.transform.position);
        var rightPos = GlobalObject.camera2D.WorldToScreenPoint(GlobalObject.rightDragPointObj.transform.position);

        // Larger screen y is the higher end, because screen y grows upwards.
        float y = leftPos.y > rightPos.y ? leftPos.y : rightPos.y;
        float x = (rightPos.x + leftPos.x) / 2;

        // Only phones move the tip; on other devices the positions are computed but not used.
        if (ShareMethods.curDeviceType == MyDeviceType.Android
                    || ShareMethods.curDeviceType == MyDeviceType.iPhone)
        {
            if (x < 400)
            {
                x = 400;
                var angle = MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.transform.Find("angle");
                angle.localPosition = new Vector3(-600, -99, 0);
            }
            else if (x > Screen.width - 400)
            {
                x = Screen.width - 400;
                var angle = MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.transform.Find("angle");
                angle.localPosition = new Vector3(600, -99, 0);
            }
            else
            {
                var angle = MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.transform.Find("angle");
                angle.localPosition = new Vector3(0, -99, 0);
            }
            MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.transform.position = new Vector3(x, y + 150, MobileUIManager.GetWindow<MobileTipPanel>().FascimileTip.transform.position.z);

        }
    }
    /// <summary>
    /// Highlights the label in brand green and opens number entry with two callbacks, seeding it
    /// with the current text. The first callback resets the colours; on iPad and Windows it clears
    /// the text and passes the value on, and on phones it shows the confirm button. The second
    /// callback writes each value into the label.
    /// </summary>
    private void SetLength()
    {
        string temp = null;
        if (CurrentLength != null && CurrentLength.GetComponent<UILabel>() != null)
        {
            CurrentLength.GetComponent<UILabel>().color = ShareMethods.shareMethods.BrandGreen;
            
            CurrentLength.transform.GetChild(0).GetComponent<UITexture>().color = ShareMethods.shareMethods.BrandGreen;
            CurrentLength.transform.GetChild(1).GetComponent<UILabel>().color = ShareMethods.shareMethods.BrandGreen;


            // Text that is empty or "0" leaves temp null, so no earlier value is passed in those
            // cases.
            if (!string.IsNullOrEmpty(CurrentLength.GetComponent<UILabel>().text) && CurrentLength.GetComponent<UILabel>().text != "0")
            {
                temp = CurrentLength.GetComponent<UILabel>().text;
            }
        }
        InputNumberPanel.Instance.Open(n =>
        {
            CurrentLength.GetComponent<UILabel>().color = Color.black;
            
            CurrentLength.transform.GetChild(0).GetComponent<UITexture>().color = Color.black;
            CurrentLength.transform.GetChild(1).GetComponent<UILabel>().color = Color.black;


            if (ShareMethods.curDeviceType == MyDeviceType.iPad
                          || ShareMethods.curDeviceType == MyDeviceType.Windows)
            {
                // The label is cleared before the value goes to facsimileChooseProportion with 0
                // as the second argument.
                CurrentLength.GetComponent<UILabel>().text = null;
                DrawRoomScript.drawRoomScript.facsimileChooseProportion(n, 0);
            }
            if (ShareMethods.curDeviceType == MyDeviceType.Android
                || ShareMethods.curDeviceType == MyDeviceType.iPhone)
            {
                // The confirm button is switched on only if it is off, so repeated calls leave it
                // as it is.
                if (!MobileUIManager.GetWindow<MobileFacsimilePanel>().ConfirmBtn.gameObject.activeSelf)
                {
                    MobileUIManager.GetWindow<MobileFacsimilePanel>().ConfirmBtn.gameObject.SetActive(true);
                }
            }
        }, temp, n =>
        {
            // facText shows only while the value is exactly "0"; the label mirrors whatever string
            // arrives, "0" included.
            InputNumberPanel.Instance.facText.SetActive(n == "0");
            CurrentLength.GetComponent<UILabel>().text = n;
        }, 100000);
    }
    /// <summary>
    /// Shifts the whole segment left along world x so the right end, or failing that the left end,
    /// lands on locateAnc.x. If both ends are at or left of locateAnc.x nothing moves. Example:
    /// right end at x 5 and anchor at 3 gives ChangePos(2), which moves both ends and houseAnchor
    /// by -2, putting the right end at 3.
    /// </summary>
    public void SetPosWithInput(Vector2 locateAnc)
    {

        if (GlobalObject.rightDragPointObj.transform.position.x > locateAnc.x)
        {
            ChangePos(GlobalObject.rightDragPointObj.transform.position.x - locateAnc.x);
        }
        else if (GlobalObject.leftDragPointObj.transform.position.x > locateAnc.x)
        {
            ChangePos(GlobalObject.leftDragPointObj.transform.position.x - locateAnc.x);

        }
    }
    /// <summary>
    /// Moves both ends and houseAnchor by -value along world x, then refreshes the tip and the
    /// segment with def so neither end is snapped or clamped.
    /// </summary>
    private void ChangePos(float value)
    {
        Vector3 tempLeftVector3 = new Vector3(value, 0);

        GlobalObject.leftDragPointObj.transform.position = GlobalObject.leftDragPointObj.transform.position - tempLeftVector3;
        GlobalObject.rightDragPointObj.transform.position = GlobalObject.rightDragPointObj.transform.position - tempLeftVector3;

        // setFascimileTip reads only the two ends, so calling it before houseAnchor moves gives
        // the same result.
        setFascimileTip();
        GlobalObject.houseAnchor.transform.position = GlobalObject.houseAnchor.transform.position - tempLeftVector3;

        RefreshBGAngle(quavirioDragType.def);

    }

    /// <summary>
    /// Snaps the dragged end onto a horizontal or vertical line with the other end, keeps the ends
    /// apart, then re-centres and rotates the middle object, the ends and the label, and resizes
    /// the background. Snapping and clamping apply only for dragLeft or dragRight.
    /// </summary>
    private void RefreshBGAngle(quavirioDragType dragType)
    {
        float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(GlobalObject.leftDragPointObj.transform.localPosition, GlobalObject.rightDragPointObj.transform.localPosition) + 180;//因为这个函数坐标是反的所以这里+180度

        // Horizontal band: angle % 360 in [0,5], at least 355, or in [175,185]; the dragged end
        // takes the other end's world y. Example: 183 falls in [175,185].
        if ((angle % 360 >= 0 && angle % 360 <= 5) || angle % 360 >= 355 || (angle % 360 >= 175 && angle % 360 <= 185))
        {
            if (dragType == quavirioDragType.dragLeft)
            {
                GlobalObject.leftDragPointObj.transform.position = new Vector3(GlobalObject.leftDragPointObj.transform.position.x, GlobalObject.rightDragPointObj.transform.position.y, GlobalObject.leftDragPointObj.transform.position.z);
            }
            else if (dragType == quavirioDragType.dragRight)
            {
                GlobalObject.rightDragPointObj.transform.position = new Vector3(GlobalObject.rightDragPointObj.transform.position.x, GlobalObject.leftDragPointObj.transform.position.y, GlobalObject.rightDragPointObj.transform.position.z);
            }

        }
        else if (angle % 90 >= 85 || angle % 90 <= 5)
        {
            if (dragType == quavirioDragType.dragLeft)
            {
                GlobalObject.leftDragPointObj.transform.position = new Vector3(GlobalObject.rightDragPointObj.transform.position.x, GlobalObject.leftDragPointObj.transform.position.y, GlobalObject.leftDragPointObj.transform.position.z);
            }
            else if (dragType == quavirioDragType.dragRight)
            {
                GlobalObject.rightDragPointObj.transform.position = new Vector3(GlobalObject.leftDragPointObj.transform.position.x, GlobalObject.rightDragPointObj.transform.position.y, GlobalObject.rightDragPointObj.transform.position.z);
            }

        }

        // The reference line jumps onto the dragged end, taking the rotation the end had before
        // the rotation update further down.
        if (dragType == quavirioDragType.dragLeft)
        {
            GlobalObject.Linmo_ReferenceLineY.transform.position = GlobalObject.leftDragPointObj.transform.position; ;
            GlobalObject.Linmo_ReferenceLineY.transform.rotation = GlobalObject.leftDragPointObj.transform.rotation;
        }
        else if (dragType == quavirioDragType.dragRight)
        {
            GlobalObject.Linmo_ReferenceLineY.transform.position = GlobalObject.rightDragPointObj.transform.position;
            GlobalObject.Linmo_ReferenceLineY.transform.rotation = GlobalObject.rightDragPointObj.transform.rotation;
        }

        // Measured in local units, the same space the clamp below writes in.
        float distance = Vector3.Distance(GlobalObject.rightDragPointObj.transform.localPosition, GlobalObject.leftDragPointObj.transform.localPosition);

        // Limits the ends to 20 local units apart. The dragged end is pushed back to 21 from the
        // fixed end along their line. If both ends coincide, there is no direction and the end
        // stays on top of the other.
        if (distance <= 20)//最小距离限制为20像素 
        {
            if (dragType == quavirioDragType.dragLeft)
            {
                // Example: right end at (0,0) and left end at (10,0) give direction (1,0), so the
                // left end moves to (21,0) and keeps its own z.
                Vector3 middlePosVertical = GlobalObject.rightDragPointObj.transform.localPosition + (GlobalObject.leftDragPointObj.transform.localPosition - GlobalObject.rightDragPointObj.transform.localPosition).normalized * 21;
                GlobalObject.leftDragPointObj.transform.localPosition = new Vector3(middlePosVertical.x, middlePosVertical.y, GlobalObject.leftDragPointObj.transform.localPosition.z);
            }
            else if (dragType == quavirioDragType.dragRight)
            {
                Vector3 middlePosVertical = GlobalObject.leftDragPointObj.transform.localPosition + (GlobalObject.rightDragPointObj.transform.localPosition - GlobalObject.leftDragPointObj.transform.localPosition).normalized * 21;
                GlobalObject.rightDragPointObj.transform.localPosition = new Vector3(middlePosVertical.x, middlePosVertical.y, GlobalObject.rightDragPointObj.transform.localPosition.z);
            }


        }

        // Recomputed because snapping or clamping may have moved an end since the first angle.
        angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(GlobalObject.leftDragPointObj.transform.localPosition, GlobalObject.rightDragPointObj.transform.localPosition) + 180;//因为这个函数坐标是反的所以这里+180度

        distance = Vector3.Distance(GlobalObject.rightDragPointObj.transform.position, GlobalObject.leftDragPointObj.transform.position);
        // Moving half the world distance from the left end toward the right end gives the
        // midpoint; the middle object keeps its own z.
        Vector3 middlePos = Vector3.MoveTowards(GlobalObject.leftDragPointObj.transform.position, GlobalObject.rightDragPointObj.transform.position, distance / 2);

        GlobalObject.quavirioObj.transform.position = new Vector3(middlePos.x, middlePos.y, GlobalObject.quavirioObj.transform.position.z);

        GlobalObject.quavirioObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));//根据步点和轴点的位置特殊角度值调整


        var lengthtext = ShareMethods.GetSubGameObjectBySubName(GlobalObject.quavirioObj, "length");
        if (lengthtext != null)
        {
            // The label gets -angle against the middle object's +angle.
            lengthtext.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -angle));//根据步点和轴点的位置特殊角度值调整
        }
        GlobalObject.leftDragPointObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));////根据步点和轴点的位置特殊角度值调整
        GlobalObject.rightDragPointObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));//根据步点和轴点的位置特殊角度值调整
        if (dragType == quavirioDragType.dragLeft)
        {
            // The pivot follows the dragged end and is then set back to Center before the method
            // returns.
            GlobalObject.fasDragBG.GetComponent<UISprite>().pivot = UIWidget.Pivot.Right;
        }
        else if(dragType == quavirioDragType.dragRight)
        {
            GlobalObject.fasDragBG.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        }
        // 防止没拖出视角之外 大小会变 现在给他一个初始值
        GlobalObject.fasDragBG.GetComponent<UISprite>().width = 2 * 1000 + (int)(Vector3.Distance(GlobalObject.leftDragPointObj.transform.localPosition, GlobalObject.rightDragPointObj.transform.localPosition));
        GlobalObject.fasDragBG.GetComponent<UISprite>().pivot = UIWidget.Pivot.Center;
        GlobalObject.fasDragBG.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Ignored while the guide is active, on the length label, and with more than one touch. The
    /// first event after a press only records the pointer. Later events either move the grabbed end
    /// and call RefreshBGAngle, or move the whole segment.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().MobileFasGuid.activeSelf)
        {
            return;
        }

        if (this.name.Contains("lenthbg"))
        {
            return;
        }
        if (Input.touchCount > 1)
            return;
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        float dist = 0;
        // The plane raycast only gates the update; the new positions come from the mouse position
        // mapped by the main camera.
        if (referencePlane.Raycast(ray, out dist))
        {
            Vector3 mouseCurrent = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            if (beginDrag)
            {
                Vector3 oldPos = base.transform.localPosition;
                if (this.name.Contains("LeftDragPoint"))
                {
                    // The end follows the pointer in world space, and the next line restores its
                    // local z so depth does not change.
                    target.position = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, oldPos.z);
                    // Set here for the image update; RefreshBGAngle re-centres it after any snap
                    // or clamp.
                    GlobalObject.quavirioObj.transform.localPosition = (transform.localPosition + GlobalObject.rightDragPointObj.transform.localPosition) / 2;

                    // The UV update uses the unclamped distance to the other end and the value 28.
                    var distance1 = Vector3.Distance(transform.localPosition, GlobalObject.rightDragPointObj.transform.localPosition);
                    DrawRoomScript.drawRoomScript.SetQuavirioImageUV(GlobalObject.quavirioObj, distance1, 28);
                    RefreshBGAngle(quavirioDragType.dragLeft);
                }
                else if (this.name.Contains("RightDragPoint"))
                {
                    target.position = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, oldPos.z);
                    GlobalObject.quavirioObj.transform.localPosition = (transform.localPosition + GlobalObject.leftDragPointObj.transform.localPosition) / 2;

                    var distance2 = Vector3.Distance(transform.localPosition, GlobalObject.leftDragPointObj.transform.localPosition);
                    DrawRoomScript.drawRoomScript.SetQuavirioImageUV(GlobalObject.quavirioObj, distance2, 28);
                    RefreshBGAngle(quavirioDragType.dragRight);
                }
                else//闲置的dot，整体移动位置
                {
                    // Moves the body by the pointer change since the last event, then gives both
                    // ends the same local move. Example: the body's local x going from 100 to 130
                    // gives offset -30, so both ends gain 30.
                    Vector3 m_MouseCurrent = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    target.position += m_MouseCurrent - _tempV3;

                    // Stored each event so every move uses only the latest delta.
                    _tempV3 = m_MouseCurrent;
                    Vector3 offset = oldPos - base.transform.localPosition;

                    GlobalObject.leftDragPointObj.transform.localPosition -= offset;
                    GlobalObject.rightDragPointObj.transform.localPosition -= offset;
                }

            }
            else
            {
                beginDrag = true;

                // The first event records the pointer as the starting point, so the object does
                // not jump on the first event.
                _tempV3 = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            }
            // The magnifier follows end handles. Within 100 pixels of the right edge it sits 80
            // units left with its "Camera" child at x 50; the left edge mirrors this. Near the top
            // it drops 40 units and keeps the x chosen before. Example: screen width 1080 and
            // pointer x 1000 hit the right-edge case.
            if (this.name.Contains("LeftDragPoint") || this.name.Contains("RightDragPoint"))
            {
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -200);
                if (Input.mousePosition.x + 100 > Screen.width)
                {
                    DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(transform.localPosition.x - 80, transform.localPosition.y, -200);
                    DrawRoomScript.drawRoomScript.magnifierObj.transform.Find("Camera").transform.localPosition = new Vector3(50, 0, -100);
                }
                else if (Input.mousePosition.x - 100 < 0)
                {
                    DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(transform.localPosition.x + 80, transform.localPosition.y, -200);
                    DrawRoomScript.drawRoomScript.magnifierObj.transform.Find("Camera").transform.localPosition = new Vector3(-50, 0, -100);
                }
                else
                {
                    DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -200);
                    DrawRoomScript.drawRoomScript.magnifierObj.transform.Find("Camera").transform.localPosition = new Vector3(0, 0, -100);
                }
                if (Input.mousePosition.y + 100 > Screen.height)
                {
                    DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition.x, transform.localPosition.y - 40, -200);
                }
                // Called after the magnifier and its camera child have been placed for this event.
                DragPoingOrWall.current.SetMagnifyCamera();
            }
        }
    }
}
