/*
 * Unity's EventSystem calls the five pointer handlers, and each one forwards to its delegate, if
 * assigned, passing this component's own GameObject rather than the event data. Selection has no
 * interface method here. Instead, Update compares the event system's current selection with the
 * previous result and fires a callback only when that changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer and selection callbacks for any UI object: Get adds the listener once and returns it.
/// Selection is read from the event system each frame, so onSelect and onDeselect follow whatever
/// selected the object.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onDeselect;

    bool selected;

    /// <summary>
    /// Reusing an existing component means repeated calls on one object share a single set of
    /// delegates, so a plain assignment to onClick replaces any earlier handler.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }

    void Update()
    {
        if (onSelect == null && onDeselect == null)
        {
            return;
        }
        bool now = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
        // selected starts false and is not updated while both selection delegates are null, so an
        // object already selected when polling begins fires onSelect on its first polled frame.
        if (now == selected)
        {
            return;
        }
        selected = now;
        if (now && onSelect != null) onSelect(gameObject);
        if (!now && onDeselect != null) onDeselect(gameObject);
    }
}
