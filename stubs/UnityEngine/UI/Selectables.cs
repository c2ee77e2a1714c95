// Stand-in for Unity's UI controls (UnityEngine.UI Selectable, Navigation, Button, Slider, Toggle, Scrollbar, ScrollRect): plain state and events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        bool m_Interactable = true;
        bool hasSelection;
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                EventSystem es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        // As Unity: a disabled CanvasGroup in the parents blocks interaction.
        public virtual bool IsInteractable()
        {
            // Every parent group counts here, while Unity stops at a CanvasGroup with
            // ignoreParentGroups set, a property this stub's CanvasGroup lacks.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return m_Interactable;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        /// <summary>
        /// The minimum stays 0 here, while Unity's Slider also has a minValue setter and
        /// wholeNumbers rounding.
        /// </summary>
        float m_MinValue, m_MaxValue = 1, m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public virtual float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        public Graphic graphic;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        /// <summary>
        /// Unity's setter also fades graphic to alpha 1 or 0 through CrossFadeAlpha and informs a
        /// toggle group, while this one only stores and notifies.
        /// </summary>
        public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
    }

    // Unity's value setter does not clamp (its callers do), so neither does this one.
    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float m_Value;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float value { get { return m_Value; } set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
    }

    public class ScrollRect : UIBehaviour { }
}
