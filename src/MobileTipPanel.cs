using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The phone's drawing hints and the drawing anchor: a dot (anchor) the user drags to where the
/// first wall point goes. In tracing, the first placement waits for FasSetAnchorBtn; otherwise a
/// drop places the point at once. SetMoveAnchor shows or hides the anchor; ResetAnchorBtnAction
/// puts it back at its start once a room is closed, undone or deleted.
/// </summary>
public class MobileTipPanel : MobileUIBase
{
    public GameObject Anchor;
    public GameObject DragDotTip;
    public GameObject FacDragDotTip;
    public GameObject DragDotPop;
    public GameObject FascimileTip;
    public GameObject FasSetAnchorTip;
    public GameObject FasSliderHand;
    public GameObject SliderDrawTip;
    public GameObject MobileGuidePanel;
    public Button MobileGuideOkBtn;
    public Button FasSetAnchorBtn;
    public Button ResetAnchorBtn;
    /// <summary>
    /// Where the guide places the first point when it is closed.
    /// </summary>
    public Vector2 DotPos;
    public bool IsFirstFasSet;
    public bool SliderHandOver;
    Vector3 anchorStart;

    public override void Init()
    {
        anchorStart = Anchor.transform.localPosition;
        FasSetAnchorBtn.onClick.AddListener(() =>
        {
            // The traced image's first point: the anchor's spot becomes the first wall point.
            IsFirstFasSet = false;
            FasSetAnchorBtn.gameObject.SetActive(false);
            FasSetAnchorTip.SetActive(false);
            FacDragDotTip.SetActive(false);
            SetMoveAnchor(false);
            CSencesController.Instance.fnStartDrawHouse(false);
            DrawHouseImage.current.DestoryTip();
            WallCenterLineDrawScript.current.OnTapDrawRoomPoint(Anchor.transform.position, true, false, false);
        });
        ResetAnchorBtn.onClick.AddListener(ResetAnchorBtnAction);
        MobileGuideOkBtn.onClick.AddListener(() =>
        {
            MobileGuidePanel.SetActive(false);
            SliderDrawTip.SetActive(true);
            WallCenterLineDrawScript.current.OnTapDrawRoomPoint(DotPos, true, false, false);
        });
        CloseAllTips();
        base.Open();
    }

    public void CloseAllTips()
    {
        DragDotTip.SetActive(false);
        FacDragDotTip.SetActive(false);
        DragDotPop.SetActive(false);
        FascimileTip.SetActive(false);
        FasSetAnchorTip.SetActive(false);
        FasSliderHand.SetActive(false);
        SliderDrawTip.SetActive(false);
        MobileGuidePanel.SetActive(false);
        FasSetAnchorBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the anchor, with its hint, where a first point may be dragged to; false hides it.
    /// </summary>
    public void SetMoveAnchor(bool canMove)
    {
        Anchor.SetActive(canMove);
        ResetAnchorBtn.gameObject.SetActive(!canMove);
        if (canMove)
        {
            DragDotTip.SetActive(!IsFirstFasSet);
        }
        else
        {
            DragDotTip.SetActive(false);
        }
    }

    /// <summary>
    /// After the ruler's length is taken: the first point of the traced plan is set by dragging
    /// the anchor and confirming.
    /// </summary>
    public void openFascimileTip()
    {
        FascimileTip.SetActive(false);
        IsFirstFasSet = true;
        SetMoveAnchor(true);
        FacDragDotTip.SetActive(true);
    }

    /// <summary>
    /// The first tracing drag: the anchor starts at the screen's centre with its tracing hint.
    /// </summary>
    public void setFascimileFirstDragMouse()
    {
        Anchor.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, Anchor.transform.position.z);
        SetMoveAnchor(true);
        FacDragDotTip.SetActive(true);
    }

    /// <summary>
    /// The anchor goes back to its start and can be dragged again for the next room.
    /// </summary>
    public void ResetAnchorBtnAction()
    {
        Anchor.transform.localPosition = anchorStart;
        SliderDrawTip.SetActive(false);
        SetMoveAnchor(true);
    }
}
