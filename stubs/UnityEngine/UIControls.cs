// Stand-in for the Unity engine: UnityEngine.UI controls (Selectable, Button, Toggle, InputField, Slider, Dropdown, ScrollRect).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Search = 10 }
}

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color32(255, 255, 255, 255),
                    highlightedColor = new Color32(245, 245, 245, 255),
                    pressedColor = new Color32(200, 200, 200, 255),
                    disabledColor = new Color32(200, 200, 200, 128),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private bool m_Interactable = true;
        /// <summary>
        /// In this stub the colors are only stored: no graphic is tinted on hover, press or
        /// disable, unlike Unity, where the transition applies them.
        /// </summary>
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        protected bool isPointerInside, isPointerDown;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                EventSystem es = EventSystem.Existing;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

        public virtual bool IsInteractable() { return m_Interactable; }

        public virtual void Select()
        {
            // Unity's Select returns when there is no current EventSystem. This stub reads it
            // without a null check.
            EventSystem es = EventSystem.current;
            if (es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable()) Select();
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A left click on an active, interactable button runs its listeners.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        private ToggleGroup m_Group;
        private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_Group != null && m_IsOn && IsActive()) m_Group.NotifyToggleOn(this);
            }
        }


        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        // In a group, turning one on turns the others off; the last one on stays on unless the group allows none.
        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            // When the group forces this toggle back on, Unity still raises onValueChanged with
            // true. Here the callback runs only if the final state equals the requested value, so
            // that case raises nothing.
            if (sendCallback && m_IsOn == value) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        // The group's toggles: the enabled toggles of active objects that name it as their group.
        private List<Toggle> Live()
        {
            var list = new List<Toggle>();
            foreach (Toggle t in Object.FindObjectsOfType<Toggle>()) if (t.group == this && t.enabled) list.Add(t);
            return list;
        }

        public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not one of the group's. This stub
        /// makes no such check and turns off every other live toggle.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle t in Live())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() { return Live().Find(t => t.isOn) != null; }

        public IEnumerable<Toggle> ActiveToggles() { return Live().FindAll(t => t.isOn); }

    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Password = 7, Pin }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private bool m_Focused;
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Text m_Placeholder;
        private Graphic m_OtherPlaceholder;
        public ContentType contentType;
        public TouchScreenKeyboardType keyboardType;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; Show(); } }
        public Graphic placeholder
        {
            get { return m_Placeholder != null ? m_Placeholder : m_OtherPlaceholder; }
            set { m_Placeholder = value as Text; m_OtherPlaceholder = value; Show(); }
        }


        // Setting the text (cut to the character limit) shows it and raises onValueChanged when it changed.
        public string text
        {
            get { return m_Text; }
            set
            {
                // Unlike Unity, no character limit or content validation is applied here; the
                // value is stored whole.
                string v = value ?? string.Empty;
                if (v == m_Text) return;
                m_Text = v;
                Show();
                onValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused { get { return m_Focused && isActiveAndEnabled; } }

        private void Show()
        {
            if (m_TextComponent != null) m_TextComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            Graphic p = placeholder;
            if (p != null) p.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            Select();
        }

        public override void Select()
        {
            base.Select();
            if (IsActive() && IsInteractable()) m_Focused = true;
        }

        // Leaving the field ends the edit: onEndEdit gets the text.
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public virtual float value { get { return m_Value; } set { Set(value, true); } }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }


        // The value is kept within min and max ; a change raises onValueChanged.
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;
        private bool m_Shown;
        [SerializeField] private Text m_CaptionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }

        public int value { get { return m_Value; } set { Set(value, true); } }


        private void Set(int input, bool sendCallback)
        {
            // With no options, Unity ignores the new value. Here any input ends as 0: Clamp(5, 0,
            // -1) gives -1, which the next line lifts to 0, so a current value other than 0
            // changes and raises the event.
            int v = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (v < 0) v = 0;
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        // The caption shows the chosen option.
        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (m_CaptionText != null) m_CaptionText.text = data != null ? data.text ?? string.Empty : string.Empty;
        }

        public void AddOptions(List<string> options) { foreach (string s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>
        /// Show only sets a flag in this stub. No item list is built, so clicking never picks an
        /// option as it does in Unity's Dropdown.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) m_Shown = true; }
        public void Hide() { m_Shown = false; }

        /// <summary>
        /// Unity's Dropdown only calls Show on a click; this stub toggles between showing and
        /// hiding.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (m_Shown) Hide(); else Show(); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        private Vector2 m_Normalized = new Vector2(0f, 1f);
        private bool m_Dragging;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public float scrollSensitivity = 1f;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        protected RectTransform viewRect { get { return transform as RectTransform; } }

        public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { SetNormalized(new Vector2(value, m_Normalized.y)); } }

        // How far the content reaches past the view on each axis.
        private Vector2 Hidden()
        {
            if (m_Content == null || viewRect == null) return Vector2.zero;
            Vector2 c = m_Content.rect.size, v = viewRect.rect.size;
            return new Vector2(Mathf.Max(0f, c.x - v.x), Mathf.Max(0f, c.y - v.y));
        }

        // The position settles within 0..1; the content moves by the part of its hidden size that changed.
        private void SetNormalized(Vector2 n)
        {
            // Elastic content is clamped at once here, whereas Unity lets it pass its bounds while
            // dragged and then springs it back.
            if (movementType != MovementType.Unrestricted) n = new Vector2(Mathf.Clamp01(n.x), Mathf.Clamp01(n.y));
            if (!horizontal) n.x = m_Normalized.x;
            if (!vertical) n.y = m_Normalized.y;
            if (n == m_Normalized) return;
            Vector2 hidden = Hidden();
            if (m_Content != null)
                m_Content.anchoredPosition -= new Vector2((n.x - m_Normalized.x) * hidden.x, (n.y - m_Normalized.y) * hidden.y);
            m_Normalized = n;
            onValueChanged.Invoke(m_Normalized);
        }

        private void MoveBy(Vector2 delta)
        {
            Vector2 hidden = Hidden();
            Vector2 n = m_Normalized;
            if (horizontal && hidden.x > 0f) n.x -= delta.x / hidden.x;
            if (vertical && hidden.y > 0f) n.y -= delta.y / hidden.y;
            SetNormalized(n);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            velocity = Vector2.zero;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            // Unity moves the content by the pointer's movement in the view's local space; this
            // stub uses the screen delta as it is.
            MoveBy(eventData.delta);
            if (Time.deltaTime > 0f) velocity = eventData.delta / Time.deltaTime;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
            // Unity keeps the velocity at the end of a drag so inertia can carry the content on.
            // This stub clears it, and nothing moves the content after the drag.
            velocity = Vector2.zero;
        }

        // The wheel scrolls by scrollSensitivity units a notch, upwards for a positive delta.
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            Vector2 d = data.scrollDelta;
            d.y *= -1f;
            if (vertical && !horizontal && Mathf.Abs(d.x) > Mathf.Abs(d.y)) d.y = d.x;
            if (horizontal && !vertical && Mathf.Abs(d.y) > Mathf.Abs(d.x)) d.x = d.y;
            MoveBy(d * scrollSensitivity);
        }

    }
}
