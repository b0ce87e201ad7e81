using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A catalogue tile that places its product by drag and drop: the drag goes to CUserInterface as
/// the host's drag messages would, in 2D or 3D after the view showing when it began. Start and 3D
/// moves send the ID alone and "&lt;x&gt;_&lt;y&gt;"; 2D moves and the drop send
/// "&lt;id&gt;_&lt;x&gt;_&lt;y&gt;" in screen pixels. A dropped group is then reported downloaded.
/// </summary>
public class DragProductItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int ID;
    /// <summary>
    /// False for members-only products; such tiles lose this component.
    /// </summary>
    public bool canShow = true;
    /// <summary>
    /// A group's GUID; when set the drag carries it instead of the ID.
    /// </summary>
    public string guid = string.Empty;
    public event Action<int> OnDragEnd;

    bool dragging;
    bool dragIn3D;

    string DragID
    {
        get { return string.IsNullOrEmpty(guid) ? ID.ToString() : guid; }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canShow || CUserInterface.userInterface == null)
        {
            return;
        }
        dragging = true;
        dragIn3D = ShareMethods.is3D;
        if (DragImage.Instance != null)
        {
            Transform icon = transform.Find("Image");
            DragImage.Instance.Show(icon != null && icon.GetComponent<Image>() != null ? icon.GetComponent<Image>().sprite : null, eventData.position);
        }
        if (dragIn3D)
        {
            CUserInterface.userInterface.fnDragProduce3DStart(DragID);
        }
        else
        {
            CUserInterface.userInterface.fnDragProduce2DStart(DragID);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }
        Vector2 p = eventData.position;
        if (DragImage.Instance != null)
        {
            DragImage.Instance.Move(p);
        }
        if (dragIn3D)
        {
            CUserInterface.userInterface.fnMoveingProduce3D(p.x + "_" + p.y);
        }
        else
        {
            CUserInterface.userInterface.fnMoveingProduce2D(DragID + "_" + p.x + "_" + p.y);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }
        dragging = false;
        Vector2 p = eventData.position;
        string message = DragID + "_" + p.x + "_" + p.y;
        if (dragIn3D)
        {
            CUserInterface.userInterface.fnDragProduce3DEnd(message);
        }
        else
        {
            CUserInterface.userInterface.fnDragProduce2DEnd(message);
        }
        // A favourite group's data is in the local database since it was favoured: ready, as the host reports it.
        if (!string.IsNullOrEmpty(guid))
        {
            CUserInterface.userInterface.GruopDownloaded(guid);
        }
        if (DragImage.Instance != null)
        {
            DragImage.Instance.Hide(ID);
        }
        if (OnDragEnd != null)
        {
            OnDragEnd(ID);
        }
    }
}
