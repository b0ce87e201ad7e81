/*
 * Base for panels: Open hides the wall size labels, shows the panel and stores its string. Close
 * restores the labels and, in 3D, re-enables dragging and calls fnCloseBianJuLine. It then hides
 * the panel through PanelMoveXEvent's animation when that component is present, or deactivates it
 * directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIBase : MonoBehaviour
{
    public bool IsPopup
    {
        get;
        set;
    }

    public string JsonValue
    {
        get; set;

    }
    protected virtual void Start()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void Open(string str)
    {
        DrawLineTo2D.current.showWallSize = false;
        DrawWallSizeInfo.showWallSize = false;
        gameObject.SetActive(true);
        JsonValue = str;

    }

    public virtual void Close()
    {
        DrawLineTo2D.current.showWallSize = true;
        DrawWallSizeInfo.showWallSize = true;

        if (ShareMethods.is3D)
        {
            CUserInterface.userInterface.fnCancelDragEnabled_True();
            CUserInterface.userInterface.fnCloseBianJuLine();
        }

        if (gameObject.GetComponent<PanelMoveXEvent>() != null)
        {
            gameObject.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    public virtual void Update()
    {
        // A popup closes on a left click that lands on no UI element, while it is active and the
        // screen is not taller than wide.
        if (!IsPopup)
        {
            return;
        }
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (Screen.currentResolution.width < Screen.currentResolution.height)
        {
            return;
        }


        Close();
    }
}
