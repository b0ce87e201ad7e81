// Stand-in for the Unity engine: UnityEngine.EventSystems (event system, pointer data, handler interfaces).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public Vector2 scrollDelta;
        public GameObject pointerEnter;
        public RaycastResult pointerPressRaycast;

        public Camera pressEventCamera { get { return pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null; } }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public GraphicRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
    }

    // The scene's event system. Nothing is rendered, so whether the pointer is over the UI is the
    // driver's answer (StandIn); the raycasts then test the UI graphics under the pointer for real.
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private GameObject m_Selected;
        private bool m_Selecting;

        internal static EventSystem Existing
        {
            get
            {
                for (int i = s_Systems.Count - 1; i >= 0; i--)
                {
                    if (s_Systems[i] == null) s_Systems.RemoveAt(i);
                    else if (s_Systems[i].isActiveAndEnabled) return s_Systems[i];
                }
                return null;
            }
        }

        // A scene always holds one; where the scene builder made none, one is made here.
        public static EventSystem current
        {
            get
            {
                EventSystem es = Existing;
                // Unlike Unity, where EventSystem.current is null when no event system is active,
                // this getter never gives null: it makes a GameObject named EventSystem and
                // returns that GameObject's new component.
                return es != null ? es : new GameObject("EventSystem").AddComponent<EventSystem>();
            }
            set
            {
                s_Systems.Remove(value);
                if (value != null) s_Systems.Add(value);
            }
        }

        static EventSystem() { StandIn.Player.Resetting += () => s_Systems.Clear(); }

        public EventSystem() { s_Systems.Add(this); }

        public bool alreadySelecting { get { return m_Selecting; } }
        public GameObject currentSelectedGameObject { get { return m_Selected != null ? m_Selected : null; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, null); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting || m_Selected == selected) return;
            m_Selecting = true;
            GameObject old = m_Selected;
            m_Selected = selected;
            // No select or deselect events are sent here, whereas Unity sends OnDeselect to the
            // old object and OnSelect to the new one; this stub only ends editing in the old
            // object's InputFields.
            if (old != null)
            {
                foreach (InputField f in old.GetComponents<InputField>()) f.DeactivateInputField();
            }
            m_Selecting = false;
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        /// <summary>
        /// The pointer id is ignored and no hovered object is looked up: every pointer gets the
        /// same answer, StandInUI.PointerOverUI.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return StandInUI.PointerOverUI; }

        // Every active GraphicRaycaster in the scene, the front-most hits first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (!StandInUI.PointerOverUI) return;
            var hits = new List<RaycastResult>();
            foreach (GraphicRaycaster gr in Object.FindObjectsOfType<GraphicRaycaster>())
            {
                if (!gr.IsActive()) continue;
                hits.Clear();
                gr.Raycast(eventData, hits);
                raycastResults.AddRange(hits);
            }
            raycastResults.Sort((a, b) => b.sortingOrder != a.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }
    }
}
