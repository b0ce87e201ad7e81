/*
 * Shows the bottom-right menu popup and switches it by mode. Turning menuTog on closes other
 * popups, then shows the 3D menu or the 2D menu according to ShareMethods.is3D. The 2D path first
 * cancels drawing or clears the current selection, then re-initialises its RightBottomBase.
 * Turning the toggle off, or closing the panel, animates any visible menu away.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 右下角2d菜单面板
/// </summary>
public class RightBottomPanel : UIBase
{
    public Toggle menuTog;
    public Image menuImage;
    public Text menuText;
    public GameObject menu2dPanel, menu3dPanel;

    public override void Init()
    {
        menuTog.onValueChanged.AddListener(delegate (bool a) {

            // When on, the icon and text turn white; when off, the icon uses the shared green and
            // the text a dark grey.
            menuImage.color = menuTog.isOn ? Color.white : PCController.textGreenColor;
            menuText.color = menuTog.isOn ? Color.white : new Color(0.3f, 0.3f, 0.3f, 1);
            if (menuTog.isOn)
            {   
                UIBaseManger.ClosePopPanel();
                if (ShareMethods.is3D)
                {
                    menu2dPanel.SetActive(false);
                    menu3dPanel.SetActive(true);
                }
                else 
                {
                    CloseOtherState2D();
                    menu2dPanel.SetActive(true);
                    menu2dPanel.GetComponent<RightBottomBase>().Init();
                    menu3dPanel.SetActive(false);
                }
            }
            else {
                // The fade-out runs only if one of the menus is visible, so turning the toggle off
                // before any menu was shown does nothing.
                if (menu2dPanel.activeSelf || menu3dPanel.activeSelf) {
                    CloseRightPop();
                }
            }
        });

        // Both menus start hidden, and only the toggle handler shows them.
        menu2dPanel.SetActive(false);
        menu3dPanel.SetActive(false);
    }

    /// <summary>
    /// 关闭2D模式下其他可能打开的功能
    /// </summary>
    public void CloseOtherState2D()
    {
        // When a room is being drawn, that drawing is cancelled and the top bar icon updated.
        // Otherwise every wall, point, room and line selection is cleared.
        if (DrawRoomScript.drawRoomScript.isDrawRoom || DrawRoomScript.drawRoomScript.isDrawRectRoom)
        {               
            WallCenterLineDrawScript.current.OnTapCancel();
            UIBaseManger.GetWindow<TopOpratePanel>().DrawSpriteChange();
        }
        else
        {
            WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
            DrawRoomScript.drawRoomScript.clearCurChooseWall();
            DrawRoomScript.drawRoomScript.clearCurChosePoint();
            DrawRoomScript.drawRoomScript.UnselectedRoom();
            DrawRoomScript.drawRoomScript.ontapGObj = null;
            DrawLineTo2D.current.OnDragMoveEnd();
            DrawLineTo2D.current.clearCurDrawLine2DProduct();
        }
    }

    public override void Open(string str)
    {
        base.Open(str);
        // Open always leaves the toggle off. Because a Toggle raises onValueChanged only on a real
        // change, the close animation runs only if the toggle was on.
        menuTog.isOn = false;
    }

    public override void Close()
    {
        // The popup menus are faded out before the panel itself closes.
        CloseRightPop();
        base.Close();
    }

    //渐隐关闭弹出的菜单
    public void CloseRightPop()
    {
        if (menu2dPanel.activeSelf) {
            menu2dPanel.GetComponent<PanelMoveYEvent>().CloseWithAnmi();
        }
        if (menu3dPanel.activeSelf) {
            menu3dPanel.GetComponent<PanelMoveYEvent>().CloseWithAnmi();
        }
    }
}
