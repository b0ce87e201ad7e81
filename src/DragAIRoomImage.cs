/*
 * Drag handlers for an AI-room scheme tile that send each pointer position to CUserInterface as
 * "x_y", and send the scheme guid on drop. The dragging flag is set only when the begin checks
 * pass, and it gates OnDrag and OnEndDrag. A tile with no guid, or no user interface, therefore
 * never reaches CUserInterface. DragImage shows the tile's icon when an instance exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An AI-room scheme tile: dragging it over a room previews the target room and dropping it
/// furnishes that room with the scheme (guid).
/// </summary>
public class DragAIRoomImage : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public string guid = string.Empty;
    bool dragging;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (string.IsNullOrEmpty(guid) || CUserInterface.userInterface == null)
        {
            return;
        }
        dragging = true;
        if (DragImage.Instance != null)
        {
            Transform icon = transform.Find("Image");
            DragImage.Instance.Show(icon != null && icon.GetComponent<Image>() != null ? icon.GetComponent<Image>().sprite : null, eventData.position);
        }
        // The start position is sent at once, so the target room preview begins before the first
        // move.
        CUserInterface.userInterface.fnAIRoomDragUpDate(eventData.position.x + "_" + eventData.position.y);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }
        if (DragImage.Instance != null)
        {
            DragImage.Instance.Move(eventData.position);
        }
        CUserInterface.userInterface.fnAIRoomDragUpDate(eventData.position.x + "_" + eventData.position.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }
        dragging = false;
        if (DragImage.Instance != null)
        {
            // Hide(0) raises no OnDragEnd, because a scheme is not a product id.
            DragImage.Instance.Hide(0);
        }
        CUserInterface.userInterface.fnAIRoomDragEnd(guid);
    }
}
